/*
 * Holds one purchase record read from a UJObject, plus an optional StoreKit payment attached
 * afterwards. LoadFromUJObject copies nine keyed values into fields that are exposed read-only.
 * HoldPaymentData is the only settable member and is not filled by the load.
 */
using UJNet.Data;

	
public class RecoveryItemData
{
	
	private long prid;
	private long cid;
	private long gid;
	private string name;
	private long purtime;
	private int iapstate;
	private int serstate;
	private string productId;
	private float price;
	private StoreKitServerPaymentData holdPaymentData;
	
	public void LoadFromUJObject(UJObject param)
	{
		this.prid = param.GetLong("prid");
		this.cid = param.GetLong("cid");
		this.gid = param.GetLong("gid");
		this.name = param.GetUtfString("name");
		this.purtime = param.GetLong("purtime");
		this.iapstate = param.GetInt("iapstate");
		this.serstate = param.GetInt("serstate");
		this.price = param.GetFloat("price");
		this.productId = param.GetUtfString("productId");
	}

	public long Cid {
		get {
			return this.cid;
		}
	}

	public long Gid {
		get {
			return this.gid;
		}
	}

	public int Iapstate {
		get {
			return this.iapstate;
		}
	}

	public string Name {
		get {
			return this.name;
		}
	}

	public long Prid {
		get {
			return this.prid;
		}
	}

	public string ProductId {
		get {
			return this.productId;
		}
	}

	public long Purtime {
		get {
			return this.purtime;
		}
	}

	public int Serstate {
		get {
			return this.serstate;
		}
	}

	public float Price {
		get {
			return this.price;
		}
	}

	public override string ToString ()
	{
		// A null HoldPaymentData prints as an empty string instead of calling its ToString.
		return string.Format ("[RecoveryItemData: Cid={0}, Gid={1}, Iapstate={2}, Name={3}, Prid={4}, ProductId={5}, Purtime={6}, Serstate={7}, Price={8}, HoldPaymentData={9}]", Cid, Gid, 
						Iapstate, Name, Prid, ProductId, Purtime, Serstate,Price,HoldPaymentData == null ? "" : HoldPaymentData.ToString());
	}


	public StoreKitServerPaymentData HoldPaymentData {
		get {
			return this.holdPaymentData;
		}
		set {
			holdPaymentData = value;
		}
	}

}
