/*
 * Holds one shop entry read from a UJObject. LoadFromUJObject copies the keyed fields, then splits
 * the productid value into a numeric device type and the store product id. The icon and hot values
 * are read last. Most values are exposed read-only, a few have setters, and isHot turns the hot
 * number into a flag.
 */
using System;
using UJNet.Data;

public class ShopProductData
{
    //"gid","name","type","itemid","sprice","bprice","stime","etime","sortid","desc"

    private int gid;
    private string name;
    private int type;
    private int itemId;
    private float sellPrice;
    private float buyPrice;
	private long startTime;
    private long endTime;
    private int sortId;
    private string desc;
    private int count;
	
	private string productID;
	private int deviceType;
	private int shopIcon;
	private int hotIcon;
	
	private int channelType;
	
	public void LoadFromUJObject(UJObject param)
	{
		
		this.gid = param.GetInt("gid");
		this.name = param.GetUtfString("name");
		this.type = param.GetInt("type");
        this.itemId = param.GetInt("itemid");
            
        this.sellPrice = param.GetFloat("sprice");
        this.buyPrice = param.GetFloat("bprice");
			
		this.startTime = param.GetLong("stime");
		this.endTime = param.GetLong("etime");
		this.sortId = param.GetInt("sortid");
        this.desc = param.GetUtfString("desc");

        this.count = param.GetInt("count");
		this.productID = param.GetUtfString("productid");
		// An empty or missing productid leaves deviceType at 0 and productID as read.
		if(!string.IsNullOrEmpty(productID))
		{
			// The value must have the form type@id with text on both sides. For example,
			// "2@gem100" gives deviceType 2 and ProductID "gem100". The id part has to exist for
			// arrPid[1], and the type part has to be an integer for int.Parse.
			string[] arrPid = productID.Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
			this.deviceType = int.Parse(arrPid[0]);
			this.productID = arrPid[1];
		}
		
		this.shopIcon = param.GetInt("icon");
		this.hotIcon = param.GetInt("hot");
		
    }

    public string Desc
    {
        get{return desc;}
        set{desc=value;}
    }

    public long EndTime
    {
        get { return endTime; }
        set { endTime = value; }
    }

    public int ItemId
    {
        get{return itemId;}
        set{itemId=value;}
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public int SortId
    {
        get { return sortId; }
        set { sortId = value; }
    }

    public long StartTime
    {
        get { return startTime; }
        set { startTime = value; }
    }

    public int Type
    {
        get { return type; }
        set { type = value; }
    }

    public float BuyPrice
    {
        get { return this.buyPrice; }
    }

    public int Count
    {
        get { return this.count; }
    }

    public float SellPrice
    {
        get { return this.sellPrice; }
    }

    public int Gid
    {
        get { return this.gid; }
    }

	public string ProductID
    {
        get { return this.productID; }
    }

	public int DeviceType
    {
        get { return this.deviceType; }
    }
	
	public int ShopIcon
    {
        get { return this.shopIcon; }
    }
	
	public int HotIcon
    {
        get { return this.hotIcon; }
    }
	
	public bool isHot()
	{
		// Any non-zero hot value, including a negative one, counts as hot.
		return this.hotIcon != 0;
	}
	
}
