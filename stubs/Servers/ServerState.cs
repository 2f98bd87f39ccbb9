// Part of the game servers' stand-in: what the gate, the game server and the sign-in server keep,
// saved as JSON in the state file after each change, so that a later run finds its accounts.
using System.Text.Json;
using System.Text.Json.Serialization;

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

    /// <summary>The sign-in server's accounts by id, its ticket-granting tickets and its open login tickets.</summary>
    public Dictionary<string, SsoAccount> SsoAccounts { get; set; } = new Dictionary<string, SsoAccount>();
    public Dictionary<string, string> Tgts { get; set; } = new Dictionary<string, string>();
    public Dictionary<string, string> Tickets { get; set; } = new Dictionary<string, string>();

    /// <summary>When set (--gate-closed MSG, not saved), the gate is closed and answers each login with this message.</summary>
    [JsonIgnore]
    public string GateClosed { get; set; }

    /// <summary>When set (--sign-in-closed MSG, not saved), the sign-in server refuses each request with this message.</summary>
    [JsonIgnore]
    public string SignInClosed { get; set; }

    /// <summary>The payment server's orders by id.</summary>
    public Dictionary<string, PayOrder> Orders { get; set; } = new Dictionary<string, PayOrder>();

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
