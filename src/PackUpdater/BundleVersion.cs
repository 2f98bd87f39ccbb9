/*
 * Describes one entry of a bundle_version.txt list: its md5 text, integer version, CRC and enabled
 * flag; Clone returns a field-by-field copy.
 */
namespace PackUpdater
{
    public class BundleVersion
    {
        public string md5 = "";
        public int version;
        public uint crc;
        public bool enable = true;

        public BundleVersion Clone()
        {
            BundleVersion ret = new BundleVersion();
            ret.md5 = this.md5;
            ret.version = this.version;
            ret.crc = this.crc;
            ret.enable = enable;
            return ret;
        }
    }
}
