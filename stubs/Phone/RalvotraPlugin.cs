// Stand-in for the phone's Java side: the game's Android plugin cn.ralvotra.plugin.RalvotraPlugin,
// answering from the phone's settings (stubs/device.txt).
namespace Phone
{
    public class RalvotraPlugin
    {
        public static RalvotraPlugin instance() { return new RalvotraPlugin(); }

        public string GetNetworkType() { return Device.Get("networkType"); }
    }
}
