// Part of the game servers' stand-in: the sign-in server (sso.example/sso/...), with a guest
// account a phone and e-mail accounts. Replies are JSON with resultType as a string: "1" signed
// in (with a ticket-granting ticket, WTGT), "0" a login ticket to check, "-2" the e-mail and
// password are needed, "-1" refused (code, message). Encrypted fields go through libwisdes.
using System.Text.Json.Nodes;

public class SsoAccount
{
    public string Id { get; set; }
    public string Username { get; set; }
    public string Email { get; set; } = "";
    public string Password { get; set; } = "";
    public string Device { get; set; } = "";
    public string Platform { get; set; } = "";
    public List<JsonObject> SpUsers { get; set; } = new List<JsonObject>();
}

public class SsoServer
{
    public const string Url = "http://sso.example/sso/";

    readonly ServerState state;

    public SsoServer(ServerState state)
    {
        this.state = state;
    }

    static JsonObject Refused(string code, string message)
    {
        return new JsonObject { ["resultType"] = "-1", ["code"] = code, ["message"] = message };
    }

    public JsonObject Answer(string path, Dictionary<string, string> form)
    {
        lock (state)
        {
            string page = path.Split(';')[0];
            if (!string.IsNullOrEmpty(state.SignInClosed)) return Refused("service.closed", state.SignInClosed);
            if (page.EndsWith("/mlogin")) return form.GetValueOrDefault("_eventId") == "loginSubmit" ? CheckTicket(form) : Login(form);
            if (page.EndsWith("/service/registerAccount")) return Register(form);
            if (page.EndsWith("/service/updatePassword")) return UpdatePassword(form);
            if (page.EndsWith("/service/weiboBindAccount")) return BindAccount(form);
            return Refused("page.notfound", "No such page: " + page);
        }
    }

    static string Device(Dictionary<string, string> form)
    {
        return string.Join("|", form.GetValueOrDefault("android_id", ""), form.GetValueOrDefault("imei", ""), form.GetValueOrDefault("mac_address", "")).Trim('|');
    }

    SsoAccount Account(string id) { return id != null && state.SsoAccounts.TryGetValue(id, out SsoAccount a) ? a : null; }

    SsoAccount ByEmail(string email) { return state.SsoAccounts.Values.FirstOrDefault(a => a.Email.Length > 0 && string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)); }

    /// <summary>The account the phone signed in first: its guest, or the e-mail account the guest became.</summary>
    SsoAccount OfPhone(string device) { return state.SsoAccounts.Values.FirstOrDefault(a => a.Device == device); }

    SsoAccount Guest(string device)
    {
        SsoAccount guest = OfPhone(device);
        if (guest == null)
        {
            string id = state.NewId().ToString();
            guest = new SsoAccount { Id = id, Username = "Guest" + id, Device = device, Platform = "add" };
            state.SsoAccounts[id] = guest;
        }
        return guest;
    }

    string Issue(string prefix) { return prefix + "-" + state.NewId(); }

    JsonObject About(SsoAccount a, JsonObject reply)
    {
        reply["dranenexId"] = Wisdes.Encrypt(a == null ? "" : a.Id);
        reply["email"] = Wisdes.Encrypt(a == null ? "" : a.Email);
        reply["deviceId"] = Wisdes.Encrypt(a == null ? "" : a.Device);
        reply["spUsers"] = new JsonArray(a == null ? new JsonNode[0] : a.SpUsers.Select(u => u.DeepClone()).ToArray());
        return reply;
    }

    JsonObject SignedIn(SsoAccount a, string tgt)
    {
        return About(a, new JsonObject
        {
            ["resultType"] = "1", ["sessionId"] = Issue("S"), ["WST"] = Issue("ST"), ["WTGT"] = tgt, ["serverUrlPrefix"] = Url,
            ["service"] = "http://service.example/", ["username"] = a.Username, ["loginType"] = a.Email.Length > 0 ? 1 : 0, ["platform"] = a.Platform
        });
    }

    /// <summary>
    /// A valid WTGT signs in at once, but for login type 2 (another account); else a login ticket
    /// comes back, with the account the phone knows.
    /// </summary>
    JsonObject Login(Dictionary<string, string> form)
    {
        string device = Device(form);
        string tgt = form.GetValueOrDefault("WTGT", "");
        if (form.GetValueOrDefault("login_type") != "2" && state.Tgts.TryGetValue(tgt, out string signedIn)) return SignedIn(Account(signedIn), tgt);
        SsoAccount known = Account(Wisdes.Decrypt(form.GetValueOrDefault("WID"))) ?? OfPhone(device);
        string ticket = Issue("LT");
        state.Tickets[ticket] = device;
        state.Save();
        int loginType = form.GetValueOrDefault("login_type") == "2" ? 2 : known != null && known.Email.Length > 0 ? 1 : 0;
        return About(known, new JsonObject { ["resultType"] = "0", ["sessionId"] = Issue("S"), ["loginTicket"] = ticket, ["flowExecutionKey"] = "e1s1", ["loginType"] = loginType });
    }

    /// <summary>
    /// Login type 0 signs in the phone's guest, 1 and 2 (switching) an e-mail account by its
    /// password. A login ticket serves one sign-in.
    /// </summary>
    JsonObject CheckTicket(Dictionary<string, string> form)
    {
        string ticket = form.GetValueOrDefault("l_t", "");
        if (!state.Tickets.ContainsKey(ticket))
        {
            string fresh = Issue("LT");
            state.Tickets[fresh] = Device(form);
            state.Save();
            return new JsonObject { ["resultType"] = "-2", ["code"] = "ticket.expired", ["message"] = "Your sign-in has expired: log in with your e-mail again.", ["loginTicket"] = fresh, ["flowExecutionKey"] = "e1s1" };
        }
        SsoAccount account;
        if (form.GetValueOrDefault("login_type") == "1" || form.GetValueOrDefault("login_type") == "2")
        {
            account = ByEmail(Wisdes.Decrypt(form.GetValueOrDefault("sign_id")));
            if (account == null || account.Password != Wisdes.Decrypt(form.GetValueOrDefault("password"))) return Refused("password.wrong", "Wrong e-mail or password.");
        }
        else
        {
            SsoAccount known = Account(Wisdes.Decrypt(form.GetValueOrDefault("WID"))) ?? OfPhone(Device(form));
            if (known != null && known.Email.Length > 0)
            {
                string fresh = Issue("LT");
                state.Tickets[fresh] = Device(form);
                state.Save();
                return new JsonObject { ["resultType"] = "-2", ["code"] = "account.bound", ["message"] = "This account has an e-mail: log in with it.", ["loginTicket"] = fresh, ["flowExecutionKey"] = "e1s1" };
            }
            account = known ?? Guest(Device(form));
        }
        state.Tickets.Remove(ticket);
        string tgt = Issue("TGT");
        state.Tgts[tgt] = account.Id;
        state.Save();
        return SignedIn(account, tgt);
    }

    /// <summary>Registering gives the phone's guest (WID) an e-mail and password, or makes a new account.</summary>
    JsonObject Register(Dictionary<string, string> form)
    {
        string email = Wisdes.Decrypt(form.GetValueOrDefault("email")), password = Wisdes.Decrypt(form.GetValueOrDefault("password"));
        if (!email.Contains('@')) return Refused("email.invalid", "Enter a valid e-mail address.");
        if (password.Length < 6 || password != Wisdes.Decrypt(form.GetValueOrDefault("re_password"))) return Refused("password.invalid", "The passwords are too short or don't match.");
        if (ByEmail(email) != null) return Refused("email.exists", "This e-mail is already registered.");
        SsoAccount account = Account(Wisdes.Decrypt(form.GetValueOrDefault("WID")));
        if (account == null || account.Email.Length > 0)
        {
            string id = state.NewId().ToString();
            account = new SsoAccount { Id = id, Platform = form.GetValueOrDefault("platform", "") };
            state.SsoAccounts[id] = account;
        }
        account.Email = email;
        account.Password = password;
        account.Username = form.GetValueOrDefault("username", "") is string name && name.Length > 0 ? name : account.Username ?? email;
        state.Save();
        return new JsonObject { ["resultType"] = "1", ["dranenexId"] = Wisdes.Encrypt(account.Id) };
    }

    JsonObject UpdatePassword(Dictionary<string, string> form)
    {
        SsoAccount account = ByEmail(Wisdes.Decrypt(form.GetValueOrDefault("sign_id")));
        if (account == null || account.Password != Wisdes.Decrypt(form.GetValueOrDefault("old_password"))) return Refused("password.wrong", "The old password is wrong.");
        string password = Wisdes.Decrypt(form.GetValueOrDefault("new_password"));
        if (password.Length < 6 || password != Wisdes.Decrypt(form.GetValueOrDefault("re_password"))) return Refused("password.invalid", "The new passwords are too short or don't match.");
        account.Password = password;
        state.Save();
        return new JsonObject { ["resultType"] = "1" };
    }

    /// <summary>Binds a social network user to the account (WID); the reply's dranenexId is plain.</summary>
    JsonObject BindAccount(Dictionary<string, string> form)
    {
        SsoAccount account = Account(Wisdes.Decrypt(form.GetValueOrDefault("WID")));
        string spType = form.GetValueOrDefault("sp_type", ""), spUser = form.GetValueOrDefault("sp_userId", "");
        if (account == null) return Refused("account.notexist", "Sign in before binding an account.");
        if (spUser.Length == 0) return Refused("sp.invalid", "No social network user to bind.");
        account.SpUsers.RemoveAll(u => u["spUserType"].ToString() == spType);
        account.SpUsers.Add(new JsonObject { ["spUserType"] = int.TryParse(spType, out int t) ? t : 0, ["spUserId"] = spUser, ["spUserName"] = form.GetValueOrDefault("sp_username", "") });
        state.Save();
        return new JsonObject { ["resultType"] = "1", ["dranenexId"] = account.Id, ["username"] = account.Username, ["email"] = Wisdes.Decrypt(form.GetValueOrDefault("email")) };
    }
}
