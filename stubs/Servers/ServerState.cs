// Part of the game servers' stand-in: what the gate, the game server and the sign-in server keep,
// saved as JSON in the state file after each change, so that a later run finds its accounts.
using System.Text.Json;

public class ServerState
{
    /// <summary>The gate's login ids by session id (seid), and the udid hash of the phone that first used each.</summary>
    public Dictionary<string, string> Lids { get; set; } = new Dictionary<string, string>();
    public Dictionary<string, string> Muids { get; set; } = new Dictionary<string, string>();

    /// <summary>The game's account ids by login id, and the e-mail bound to each login id.</summary>
    public Dictionary<string, long> Accounts { get; set; } = new Dictionary<string, long>();
    public Dictionary<string, string> BoundEmails { get; set; } = new Dictionary<string, string>();

    /// <summary>The channel user ids given for each channel token.</summary>
    public Dictionary<string, long> TokenUsers { get; set; } = new Dictionary<string, long>();

    public long NextId { get; set; } = 10001;

    string file;

    public static ServerState Load(string file)
    {
        ServerState state = File.Exists(file) ? JsonSerializer.Deserialize<ServerState>(File.ReadAllText(file)) : new ServerState();
        state.file = file;
        return state;
    }

    public long NewId() { return NextId++; }

    public void Save() { File.WriteAllText(file, JsonSerializer.Serialize(this)); }
}
