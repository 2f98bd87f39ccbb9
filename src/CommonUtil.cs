using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UJNet.Data;
using PackUpdater;

/// <summary>
/// Helpers the game's scripts share.
/// </summary>
public class CommonUtil
{
    public delegate void UIEventHandler(object sender, ChangeUIEventArgs args);

    /// <summary>
    /// A box's answer: callBackCMD is the button pressed; the callback says whether it is dropped
    /// and whether the box closes.
    /// </summary>
    public delegate void ChangeUIEventCallBack(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr);

    public static void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Names the bundle that holds the assets of a kind ("config", "resource", "game"); nothing in
    /// these parts asks for the name again, so it is not kept.
    /// </summary>
    public static void SetAssetBundleName(string key, string bundleName)
    {
    }

    /// <summary>
    /// Reads "k=v&amp;k=v", each key and value URL-decoded.
    /// </summary>
    public static Dictionary<string, string> Str2Dic(string text)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        if (string.IsNullOrEmpty(text))
        {
            return dic;
        }
        foreach (string pair in text.Split('&'))
        {
            int pos = pair.IndexOf('=');
            if (pos > 0)
            {
                dic[WebUtility.UrlDecode(pair.Substring(0, pos))] = WebUtility.UrlDecode(pair.Substring(pos + 1));
            }
        }
        return dic;
    }

    /// <summary>
    /// Writes "k=v&amp;k=v", each key and value URL-encoded.
    /// </summary>
    public static string Dic2QueryStr(Dictionary<string, object> dic)
    {
        List<string> pairs = new List<string>();
        foreach (KeyValuePair<string, object> pair in dic)
        {
            pairs.Add(WebUtility.UrlEncode(pair.Key) + "=" + WebUtility.UrlEncode(pair.Value == null ? "" : pair.Value.ToString()));
        }
        return string.Join("&", pairs.ToArray());
    }

    private static string Attr(string key)
    {
        object value;
        return ScopeHolder.attr.TryGetValue(key, out value) && value != null ? value.ToString() : "";
    }

    /// <summary>
    /// The phone the requests come from: platform, model, udid, mac address and channel.
    /// </summary>
    public static UJObject GetClientInfo()
    {
        UJObject info = UJObject.NewInstance();
        info.PutUtfString("platform", Application.platform.ToString());
        info.PutUtfString("model", SystemInfo.deviceModel);
        info.PutUtfString("udid", SystemInfo.deviceUniqueIdentifier);
        info.PutUtfString("mac", Attr("macaddr"));
        info.PutUtfString("channel", Attr("app_channel"));
        return info;
    }

    /// <summary>
    /// Fills {0} with the logged-in player's id: the game uuid, or the login key of the gates that
    /// keep it in the scope.
    /// </summary>
    public static string GetPrefKey(string format)
    {
        string uid = AbstractGameDefine.AbstractGame == null ? null : AbstractGameDefine.AbstractGame.GetGameUuid();
        if (string.IsNullOrEmpty(uid) || uid == "-1")
        {
            uid = Attr("req_auth_key");
        }
        return string.Format(format, uid);
    }

    public static string MD5Hex(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            StringBuilder hex = new StringBuilder();
            foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")))
            {
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }
    }

    public static void ReadDictionary(string text, Dictionary<string, string> dic)
    {
        UpdateUtil.ReadDictionary(text, ref dic, '=');
    }

    public static string Path2Url(string path)
    {
        return UpdateUtil.Path2Url(path);
    }
}
