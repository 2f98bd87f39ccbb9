// What the sign-in, account and payment scripts share: the query strings, the tip and confirm boxes, the cipher.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CommonTests
{
    [Fact]
    public void QueryStringsKeepAmpersandsEqualSignsAndSpaces()
    {
        // The values hold what a plain join would break: an '=' and an '&' inside a value, a space
        // inside a key, an int and a null.
        Dictionary<string, object> values = new Dictionary<string, object> { { "msg", "a=b & c" }, { "key one", 42 }, { "empty", null } };

        string query = CommonUtil.Dic2QueryStr(values);
        Dictionary<string, string> read = CommonUtil.Str2Dic(query);

        // Three pairs must give exactly three '&'-separated parts, so Dic2QueryStr has to escape
        // the '&' inside "a=b & c" rather than emit it raw.
        Assert.Equal(3, query.Split('&').Length);
        Assert.Equal("a=b & c", read["msg"]);
        Assert.Equal("42", read["key one"]);
        // A null value goes out and comes back as an empty string, not as a missing key.
        Assert.Equal("", read["empty"]);
        // Str2Dic also reads a percent-encoded string written by hand, and an empty string reads
        // as an empty dictionary.
        Assert.Equal("success", CommonUtil.Str2Dic("error_code=success&uid=sdk%2B1")["error_code"]);
        Assert.Empty(CommonUtil.Str2Dic(""));
    }

    [Fact]
    public void TheTipBoxsOkHidesItAndCallsBackWithItsSenderAndArgs()
    {
        // With startup false the statics and engine are reset but no scene loads, so the box is
        // built on its own.
        new GameRun(startup: false);
        object sender = new object();
        ChangeUIEventArgs args = new ChangeUIEventArgs(-105);
        List<object> called = new List<object>();

        TipBoxCtrl.Instance.Show("Gate closed", (s, a) => { called.Add(s); called.Add(a); }, sender, args);

        Assert.Equal("Gate closed", GameObject.Find("TipBoxMessage").GetComponent<UILabel>().text);
        Assert.True(Program.Click("TipBoxOk"));
        // The callback is checked only after a frame has run after the click.
        Engine.Frame();
        Assert.Equal(new object[] { sender, args }, called);
        Assert.Null(GameObject.Find("TipBoxOk"));
    }

    [Fact]
    public void TheConfirmBoxsButtonsCallBackWithTheirNumberAndCloseWhenTold()
    {
        new GameRun(startup: false);
        object sender = new object();
        ChangeUIEventArgs attr = new ChangeUIEventArgs(7);
        ChangeUIEventArgs texts = ConfirmBoxCtrl.CreateSelfArgs("Update", "A new version is out.", "Now", "Later");
        List<string> called = new List<string>();
        // The callback sets destroy and close only for button 2, so button 1 must leave the box
        // open.
        CommonUtil.ChangeUIEventCallBack callBack = (int cmd, object s, ChangeUIEventArgs a, out bool destroy, out bool close, ChangeUIEventArgs at) =>
        {
            called.Add(cmd + (s == sender ? " sender" : "") + (a == texts ? " texts" : "") + (at == attr ? " attr" : ""));
            destroy = close = cmd == 2;
        };

        ConfirmBoxCtrl.Instance.OpenSelf(sender, callBack, attr, texts);

        Assert.Equal("Later", GameObject.Find("ConfirmBoxBtn2").GetComponent<UILabel>().text);
        Assert.True(Program.Click("ConfirmBoxBtn1"));
        Engine.Frame();
        // Button 1's callback left close false, so the box is still shown.
        Assert.NotNull(GameObject.Find("ConfirmBoxBtn1"));
        Assert.True(Program.Click("ConfirmBoxBtn2"));
        Engine.Frame();
        Assert.Null(GameObject.Find("ConfirmBoxBtn2"));
        // Each entry shows the callback got its button number, the sender passed to OpenSelf, the
        // texts args as its args and the attr args as its last parameter.
        Assert.Equal(new[] { "1 sender texts attr", "2 sender texts attr" }, called);
    }

    [Fact]
    public void WSDesGivesNullForNothing()
    {
        // An empty string and a null both give null.
        Assert.Null(WSDes.EncryptDES(""));
        Assert.Null(WSDes.DecryptDES(null));
    }
}
