using System.Collections.Generic;

/// <summary>
/// attr: the scope sent with each request (session, server url, app and device keys).
/// globalAttr: the channel settings read from game_cfg.txt at the start.
/// </summary>
public class ScopeHolder
{
    public static Dictionary<string, object> attr = new Dictionary<string, object>();

    public static Dictionary<string, string> globalAttr = new Dictionary<string, string>();
}
