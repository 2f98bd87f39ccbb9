using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using PackUpdater;

/// <summary>
/// The game's texts, key=value from Config/i18n.txt in the packaged data, read once through WWW
/// (as Android's packaged files must be). A missing key gives null.
/// </summary>
public class I18NManager
{
    private static I18NManager mInstance;

    public static I18NManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new I18NManager();
            }
            return mInstance;
        }
    }

    private Dictionary<string, string> props = new Dictionary<string, string>();

    private I18NManager()
    {
        WWW www = new WWW(UpdateUtil.Path2Url(UpdateUtil.OriginalConfigDataPath + "i18n.txt"));
        while (!www.isDone)
        {
            Thread.Sleep(1);
        }
        if (www.error != null)
        {
            Debug.LogError("I18NManager load i18n.txt failed! " + www.error);
            return;
        }
        UpdateUtil.ReadDictionary(www.text, ref props, '=');
    }

    public string GetProp(string key)
    {
        string value;
        return props.TryGetValue(key, out value) ? value : null;
    }
}
