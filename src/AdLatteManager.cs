/*
 * Sends a one-time device report to an ad service once the device's MAC address is known, and logs
 * the XML result. Start subscribes OnHttpResponse to the shared NetClient. Update polls
 * ScopeHolder.attr each frame until "macaddr" appears, then starts CallAdLatte, which issues a GET
 * request and hands the body to OnHttpResponse under the AD_CMD_ENCRYPT tag.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using System.Collections.Generic;
using UJNet;


public class AdLatteManager : MonoBehaviour 
{
    /// <summary>
    /// Tag that marks responses coming from CallAdLatte; OnHttpResponse ignores every other command
    /// it receives through the NetClient listener.
    /// </summary>
    private const int AD_CMD_ENCRYPT = -990;
    private NetClient client = null;
    
    private bool inited = false;
    private string requestUrl = "https://kr.adlatte.com/ad_mobile/ex_service/appexec_encrypt.php";
    
    // Use this for initialization
    void Start () 
    {
        client = UJNetManager.Instance.Client;
        client.AddHttpResponseListener (new NetClient.OnHttpResponseDelegate (OnHttpResponse));
        
    }

    // Update is called once per frame
    void Update () 
    {
        if (false == inited && ScopeHolder .attr .ContainsKey("macaddr"))
        {
            // Set before the coroutine starts, so later frames never send a second request.
            inited = true;
            StartCoroutine(CallAdLatte()); 
        }
    }
    
    
    IEnumerator CallAdLatte()
    {
        string device_id = ScopeHolder.attr["macaddr"].ToString();
        string scheme = "sg";
        Dictionary<string,object> paratable=new Dictionary<string, object>();
        paratable.Add("device_id", device_id);
        paratable.Add("scheme", scheme);
        string url = requestUrl + "?"+ CommonUtil.Dic2QueryStr(paratable);
        Debug.Log("CallAdLatte url: " + url);
        UnityEngine.WWW  www = new UnityEngine.WWW(url);
        yield return www;
        // An error is only logged here; a non-empty body is still parsed below.
        if(www.error != null)
        {
            Debug.LogError("CallAdLatte error: " + www.error);
        }
        if(!String.IsNullOrEmpty(www.text))
        {
            OnHttpResponse(AD_CMD_ENCRYPT, www.text);
        }
    }
    
    
    internal void OnHttpResponse(int cmd, string resp)
    {
        if(cmd == AD_CMD_ENCRYPT)
        {
            Debug.Log("on adlatte response " + "cmd: " + cmd + "message: " + resp);
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, LoadXml fetches no external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(resp);
            // Both RESULT paths must be present: SelectSingleNode returns null otherwise, and
            // reading .Value then throws.
            Debug.Log("RESULT_CODE:" + xmlDoc.SelectSingleNode("RESULT/RESULT_CODE/text()").Value);
            Debug.Log("RESULT_MESSAGE:" + xmlDoc.SelectSingleNode("RESULT/RESULT_MESSAGE/text()").Value);            
        }
    }
    
}
