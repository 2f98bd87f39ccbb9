// Part of the game servers' stand-in: the fields the game encrypts with WSDes, read and written
// through the same native cipher (libwisdes) as hex.
using System.Runtime.InteropServices;
using System.Text;

public static class Wisdes
{
    [DllImport("wisdes")]
    static extern int WISEncode(string text, byte[] buf, ref int size);

    [DllImport("wisdes")]
    static extern int WISDecode(byte[] buf, int bufSize, byte[] text, ref int textSize);

    public static string Encrypt(string text)
    {
        if (string.IsNullOrEmpty(text)) return "";
        byte[] buf = new byte[2048];
        int size = buf.Length;
        WISEncode(text, buf, ref size);
        return Convert.ToHexString(buf, 0, size).ToLowerInvariant();
    }

    public static string Decrypt(string hex)
    {
        if (string.IsNullOrEmpty(hex)) return "";
        byte[] buf = Convert.FromHexString(hex);
        byte[] text = new byte[2048];
        int size = text.Length;
        WISDecode(buf, buf.Length, text, ref size);
        return Encoding.UTF8.GetString(text, 0, size);
    }
}
