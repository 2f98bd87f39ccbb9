/*
 * Reads a shop listing from a UJObject. Each element of the arrdata array becomes a
 * ShopProductData, and the shop type and current cash are read after the list.
 */
using System;
using System.Collections.Generic;
using UJNet.Data;
using UnityEngine;

public class ShopContentData
{
    private List<ShopProductData> allShopProducts ;
    private int type;
	private int curCash;

	public void LoadFromUJObject(UJObject param)
    {
        UJArray shopList = param.GetUJArray("arrdata");
        // A fresh list is built on every load, so a missing arrdata gives an empty list. Before
        // any load, the property returns null.
        allShopProducts = new List<ShopProductData>();
        if (shopList != null)
        {
            for (int i = 0; i < shopList.Size(); i++)
            {
                ShopProductData p = new ShopProductData();
                p.LoadFromUJObject(shopList.GetUJObject(i));
				Debug.Log("ShopContentData [" + i + "] : " + p.ProductID + "   : " + p.DeviceType);
                allShopProducts.Add(p);
            }
        }

        this.type = param.GetInt("type");
		this.curCash = param.GetInt("curcash");
    }

    public List<ShopProductData> AllShopProducts
    {
        get { return this.allShopProducts; }
    }

    public int CurCash
    {
        get { return this.curCash; }
    }

    public int Type
    {
        get { return this.type; }
    }


}
