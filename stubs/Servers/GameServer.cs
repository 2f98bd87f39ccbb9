// Part of the game servers' stand-in: the gate and the game server, in the net layer's JSON. A
// request is {cmd, data, scope}; the reply is {cmd, data}. Wrong input gets state -1 or -2 and msg.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

public class GameServer
{
    public const string GameUrl = "http://game.example/";

    readonly ServerState state;

    public GameServer(ServerState state)
    {
        this.state = state;
    }

    static string Text(JsonNode node, string key)
    {
        JsonNode value = node == null ? null : node[key];
        return value == null ? "" : value.ToString();
    }

    static JsonObject Refused(int code, string msg) { return new JsonObject { ["state"] = code, ["msg"] = msg }; }

    public JsonObject Answer(int cmd, JsonNode data, JsonNode scope)
    {
        lock (state)
        {
            switch (cmd)
            {
                case 105: return LoginGate(data);
                case 100: return LoginAccount(data);
                case 102: return PlayerInfo(data);
                case 106: return Agreement(scope);
                case 1099: return Token(data);
                case 3301: return BindEmail(data, scope);
            }
            return Refused(-1, "unknown cmd " + cmd);
        }
    }

    JsonObject LoginGate(JsonNode data)
    {
        if (!string.IsNullOrEmpty(state.GateClosed)) return Refused(0, state.GateClosed);
        string seid = Text(data, "seid");
        if (seid.Length == 0) return Refused(-1, "no session id");
        if (!state.Lids.ContainsKey(seid))
        {
            state.Lids[seid] = "lid-" + state.NewId();
            state.Muids[seid] = Md5Hex(Text(data["clinfo"], "udid"));
            state.Save();
        }
        string lid = state.Lids[seid];
        string gid;
        state.BoundEmails.TryGetValue(lid, out gid);
        return new JsonObject { ["state"] = 1, ["lid"] = lid, ["rdurl"] = GameUrl, ["svrid"] = "1", ["muid"] = state.Muids[seid], ["gid"] = gid ?? "" };
    }

    JsonObject LoginAccount(JsonNode data)
    {
        string lid = Text(data, "lid");
        if (!state.Lids.ContainsValue(lid)) return Refused(-2, "Unknown login id " + lid + ": sign in through the gate first.");
        int first = state.Accounts.ContainsKey(lid) ? 1 : -1;
        if (first == -1)
        {
            state.Accounts[lid] = state.NewId();
            state.Save();
        }
        return new JsonObject { ["state"] = first, ["aid"] = state.Accounts[lid], ["svrtime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["redeemenabled"] = 1 };
    }

    /// <summary>
    /// The player of the account id, or, while the client has none, of its login id (an account is
    /// made for a login id the server has not seen: the client logs in to the game server).
    /// </summary>
    JsonObject PlayerInfo(JsonNode data)
    {
        long aid = data != null && data["aid"] != null ? (long)data["aid"] : -1;
        string uid = Text(data, "uid");
        if (!state.Accounts.ContainsValue(aid) && uid.Length > 0)
        {
            if (!state.Accounts.ContainsKey(uid))
            {
                state.Accounts[uid] = state.NewId();
                state.Save();
            }
            aid = state.Accounts[uid];
        }
        if (!state.Accounts.ContainsValue(aid)) return Refused(-1, "Unknown account " + aid);
        return new JsonObject
        {
            ["state"] = 1, ["aid"] = aid, ["name"] = "Commander" + aid, ["citylevel"] = 3, ["cityid"] = aid * 10 + 1,
            ["serverid"] = 1, ["servername"] = "Server 1"
        };
    }

    JsonObject Agreement(JsonNode scope)
    {
        if (!state.Accounts.ContainsKey(Text(scope, "req_auth_key"))) return Refused(-1, "Sign in to read the user agreement.");
        return new JsonObject { ["state"] = 1, ["date"] = new JsonObject { ["subject"] = "User agreement", ["content"] = "1. Play fair.\n2. Keep your account to yourself.\n3. Purchases are final." } };
    }

    JsonObject Token(JsonNode data)
    {
        string token = Text(data, "token");
        if (token.Length == 0) return Refused(-1, "no token");
        if (!state.TokenUsers.ContainsKey(token))
        {
            state.TokenUsers[token] = state.NewId();
            state.Save();
        }
        return new JsonObject { ["state"] = 1, ["userid"] = state.TokenUsers[token] };
    }

    JsonObject BindEmail(JsonNode data, JsonNode scope)
    {
        string email = Text(data, "email");
        if (!email.Contains('@')) return Refused(-1, "Invalid e-mail " + email);
        state.BoundEmails[Text(scope, "req_auth_key")] = email;
        state.Save();
        return new JsonObject { ["state"] = 1 };
    }

    public static string Md5Hex(string text)
    {
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }
}
