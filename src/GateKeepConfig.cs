/*
 * Keeps the logged-in account string and its uid in a lazily created singleton that survives scene
 * loads. SaveAccount stores the raw string and pulls uid out of it, and IsSwitchAccount reports
 * whether a uid has been saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GateKeepConfig : MonoBehaviour
{
    public string Account ;

    private static GateKeepConfig _instance;
    /// <summary>
    /// 获取实例
    /// </summary>
    public static GateKeepConfig Instance
    {
        get
        {
            if (_instance == null)
            {
                //如果不存在，就创建一个
                GameObject container = new GameObject("KeepConfig");
                _instance = container.AddComponent<GateKeepConfig>();
                // Without this, the next scene load would destroy the instance, and the next
                // access would create an empty one that has lost the saved account.
                DontDestroyOnLoad(container);
                Debug.Log("--devUser-------KeepConfig:" + container.name);
            }
            return _instance;
        }
    }
    
	public void SaveAccount(String account)
	{
        Debug.Log("--devUser-----SaveAccount:" + account);
        Account = account;

        Dictionary<string, string> dic =  CommonUtil.Str2Dic(account);
        // An account string with no uid key leaves any earlier uid in place. Nothing in this class
        // clears uid, so once it is set IsSwitchAccount stays true.
        if (dic.ContainsKey("uid"))
        {
            uid = dic["uid"];
            Debug.Log("--devUser-----uid:" + uid);
        }

       
	}
    private string uid;
    

	public bool IsSwitchAccount()
    {
        Debug.Log("-devUser-----uid" + uid);
       
        if (!string.IsNullOrEmpty(uid))
        {
            return true;
        }
        return false;
    }


}
