/*
 * Starts the Adjust SDK from a text config in StreamingAssets. Start runs a coroutine that loads
 * the file and stores its text in adjustText. AdjustStart then parses that text into key/value
 * pairs and starts Adjust only when an AdjustEnvironment key is present. After Adjust reports an
 * attribution, the game's event requests are forwarded to Adjust as tracked events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.adjust.sdk;
class AdjustManager : MonoBehaviour {

	// Use this for initialization
	void Start()
	{
		StartCoroutine(readAdjustConfig());
	}

    string AdjustConfigTxt = "/Config/Adjust.txt";
    string adjustText = "";

	/// <summary>
	/// 读取配置文件
	/// </summary>
	private void AdjustStart()
	{
		Debug.Log("Adjuststep1");
		Dictionary<string, string> configDetail = new Dictionary<string, string>();
		CommonUtil.ReadDictionary(adjustText, configDetail);
		if (configDetail.ContainsKey("AdjustEnvironment")) {
			Debug.Log(configDetail["AdjustEnvironment"]);//adjust 环境Sandbox/Production
			// Any value other than exactly "Sandbox" selects Production.
			AdjustEnvironment environment = configDetail ["AdjustEnvironment"] == "Sandbox" ? AdjustEnvironment.Sandbox : AdjustEnvironment.Production;
			AdjustConfig config = new AdjustConfig ("YOUR_ADJUST_APP_TOKEN", environment);
			config.setStartAutomatically (true);

			config.setLogLevel (AdjustLogLevel.Verbose);

			config.setAttributionChangedDelegate(	attributionChangedDelegate,"Adjust");

			Adjust.start (config);
			Debug.Log("AdjustStart()");
		}else  {
			Debug.LogError("没有配置Adjust环境：Sandbox/Production！");
		}
    }

	IEnumerator readAdjustConfig(){
		// The StreamingAssets path goes through Path2Url before WWW loads it.
		string AdjustPath = CommonUtil.Path2Url(Application.streamingAssetsPath +AdjustConfigTxt);
		WWW www = new WWW(AdjustPath);
		yield return www;
		if (www.error != null) {
			Debug.LogError("Adjust.txt load failed :" + www.error + " path:" + AdjustPath);
			// On a load failure AdjustStart never runs, so Adjust is not started.
			yield break;
		}
		
		adjustText = www.text;
		
		AdjustStart();
	}
	private void attributionChangedDelegate(AdjustAttribution obj) {
		Debug.Log("AdjustAttribution"+obj.trackerToken+"/"+obj.trackerName);
		// The listener is registered inside the attribution callback, so game event requests reach
		// RequestAdjustEvent only after an attribution has arrived.
		AbstractGameDefine.AbstractGame.AddRequestAdjustActionCompleteListener(RequestAdjustEvent);
	}

	private void RequestAdjustEvent(string adjustId, double revenue){
		Debug.Log("adjustId"+adjustId);
		AdjustEvent adjustEvent = new AdjustEvent (adjustId);
		// A revenue of -1 marks an event without revenue; any other value is sent in USD.
		if(revenue!=-1) {
			adjustEvent.setRevenue (revenue, "USD");
		}
		Adjust.trackEvent (adjustEvent);
		
	}
}
