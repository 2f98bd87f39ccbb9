/*
 * Pools clones of one prefab: Initialize creates both lists and fills the free list with cacheSize
 * inactive clones, so it must run first; GetNextObjectInCache moves the first free entry to the
 * in-use list, and FreeCachedObject moves it back. Neither call changes an object's active state.
 * Clear only drops references and does not destroy the clones.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 缓存的对象
/// </summary>
public class CachedObject
{
	//具体的游戏物体
	public GameObject	obj;
	//空闲时间
	public float		freeTime;

	public ObjectCache	cahce;

	public string		testObjName;

	public CachedObject(GameObject obj, float freeTime, ObjectCache cahce)
	{
		this.obj = obj;
		this.freeTime = freeTime;
		this.cahce = cahce;
		testObjName = obj.name;
	}
}

[System.Serializable]
public class ObjectCache
{
	public int cacheSize = 10;
	//用Cache的物体
	public GameObject prefab;

	private List<CachedObject> useObjects;
	private List<CachedObject> freeObjects;

	//在初始化的时候，创建了 cacheSize个游戏物体
	public void Initialize() 
	{
		useObjects = new List<CachedObject>();
		freeObjects = new List<CachedObject>();

		//创建出来一大堆cache好的Object缓存利，喂给需要的地方用
		for (int i = 0; i < cacheSize; i++)
		{
			//存储到空闲链中
			freeObjects.Add(CreateCachedObject());
		}
	}

	/// <summary>
	/// Counter shared by all clones and appended to their names; Instantiate already adds
	/// "(Clone)", so prefab "Shell" gives "Shell(Clone)0", "Shell(Clone)1", and Initialize does not
	/// reset it.
	/// </summary>
	private int cacheIndex = 0;
	//创建CachedObject，连带创建cache出来的游戏物体
	private CachedObject CreateCachedObject()
	{
		//创建游戏体
		GameObject go = GameObject.Instantiate(prefab) as GameObject;
		//一开始都是空闲，设置为未激活
		go.SetActiveRecursively(false);
		//名称
		go.name = go.name + cacheIndex++;
		return new CachedObject(go, Time.time, this);
	}

	//在缓存的对象中获取
	public CachedObject GetNextObjectInCache()
	{
		CachedObject cachedObject = null;
		
		//如果空闲cached不为空
		if (freeObjects.Count > 0)
		{
			//获取第一个
			cachedObject = freeObjects[0];
			//从空链表里移除
			freeObjects.RemoveAt(0);
			//加入使用中的列表
			useObjects.Add(cachedObject);
		}
		else
		{
			// An empty free list makes the pool grow by one, so the number of clones has no upper
			// bound.
			cachedObject = CreateCachedObject();
			useObjects.Add(cachedObject);
		}

		return cachedObject;
	}

	//释放掉一个使用过的对象
	public void FreeCachedObject(CachedObject cachedObj)
	{
		useObjects.Remove(cachedObj);
		freeObjects.Add(cachedObj);
	}

	//清理
	public void Clear()
	{
		//设置空引用
		for (int i = 0; i < freeObjects.Count; i++)
		{
			freeObjects[i].obj = null;
			freeObjects[i].cahce = null;
		}

		freeObjects.Clear();

		for (int i = 0; i < useObjects.Count; i++)
		{
			useObjects[i].obj = null;
			useObjects[i].cahce= null;
		}

		useObjects.Clear();

		prefab = null;
	}
}
