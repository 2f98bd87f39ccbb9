using UnityEngine;

/// <summary>
/// 延迟销毁缓存的Object
/// </summary>
public class DelayDestroy
{
	//具体的cache的内容
	public CachedObject		cachedObj;
	//时间
	public float			time;
	
	/// <summary>
	/// time is stored as given; this class does not say whether it is a delay or a deadline.
	/// </summary>
	public DelayDestroy(CachedObject cachedObj, float time)
	{
		this.cachedObj = cachedObj;
		this.time = time;
	}
}

public class SpwanerConfig : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
