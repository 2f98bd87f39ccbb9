// The store's and the purchase recovery's data, read from a server reply as the net layer hands it on.
using System.Collections.Generic;
using LitJson;
using UJNet.Data;
using Xunit;

public class StoreDataTests
{
    /// <summary>
    /// Parses the JSON with LitJson and wraps it with UJObject.From, the form in which the data
    /// classes receive a server reply.
    /// </summary>
    static UJObject Reply(string json) { return UJObject.From(JsonMapper.ToObject(json)); }

    [Fact]
    public void ShopContentReadsItsProductsTypeAndCash()
    {
        ShopContentData shop = new ShopContentData();
        // sprice is a number in the first product and a string in the second; both are read as
        // floats.
        shop.LoadFromUJObject(Reply("{\"type\":2,\"curcash\":350,\"arrdata\":[" +
            "{\"gid\":11,\"name\":\"Gold\",\"sprice\":9.9,\"productid\":\"2@gold.100\",\"hot\":1}," +
            "{\"gid\":12,\"name\":\"Gem\",\"sprice\":\"4.5\",\"count\":3}]}"));

        Assert.Equal(2, shop.Type);
        Assert.Equal(350, shop.CurCash);
        ShopProductData gold = shop.AllShopProducts[0], gem = shop.AllShopProducts[1];
        Assert.Equal(new object[] { 11, "Gold", 9.9f, 2, "gold.100", true }, new object[] { gold.Gid, gold.Name, gold.SellPrice, gold.DeviceType, gold.ProductID, gold.isHot() });
        // Without productid, DeviceType is 0 and ProductID null; without hot, isHot is false;
        // count is read as 3.
        Assert.Equal(new object[] { 12, 4.5f, 3, 0, null, false }, new object[] { gem.Gid, gem.SellPrice, gem.Count, gem.DeviceType, gem.ProductID, gem.isHot() });
    }

    [Fact]
    public void AShopWithoutAProductListHasNone()
    {
        ShopContentData shop = new ShopContentData();
        // A missing arrdata leaves AllShopProducts empty, not null.
        shop.LoadFromUJObject(Reply("{\"type\":1}"));

        Assert.Empty(shop.AllShopProducts);
    }

    [Fact]
    public void VipPrivilegesAreKeyedByTheirIdAndAnEntryWithoutAtIsEmptyAtItsPosition()
    {
        ShopVipItemData vip = new ShopVipItemData();
        // The string holds "&"-separated entries of the form id@key$value: "1@550$3" gives 1 with
        // ("550","3"), "6@3$x" gives 6 with ("3","x"), and "9" has no "@" so it becomes an empty
        // pair keyed by its index, 2.
        vip.LoadFromUJObject(Reply("{\"vid\":3,\"costcash\":60,\"privlege\":\"1@550$3&6@3$x&9\"}"));

        Assert.Equal(new[] { Pair(1, "550", "3"), Pair(6, "3", "x"), Pair(2, "", "") }, vip.Privleges);
        Assert.Equal(60, vip.CostCash);
        // A null string gives an empty result rather than throwing.
        Assert.Empty(vip.AnalysisArivlegeStr(null));
    }

    static KeyValuePair<int, KeyValuePair<string, string>> Pair(int i, string key, string value)
    {
        return new KeyValuePair<int, KeyValuePair<string, string>>(i, new KeyValuePair<string, string>(key, value));
    }

    [Fact]
    public void ARecoveryItemShowsThePaymentItHolds()
    {
        RecoveryItemData item = new RecoveryItemData();
        item.LoadFromUJObject(Reply("{\"prid\":77,\"cid\":5,\"gid\":11,\"name\":\"Gold\",\"iapstate\":1,\"price\":0.99,\"productId\":\"gold.100\"}"));

        // Fields missing from the reply print as 0, and HoldPaymentData prints empty until it is
        // set.
        Assert.EndsWith("ProductId=gold.100, Purtime=0, Serstate=0, Price=0.99, HoldPaymentData=]", item.ToString());
        // Once set, the payment's own ToString is nested inside the brackets after
        // HoldPaymentData.
        item.HoldPaymentData = new StoreKitServerPaymentData { ServerProid = item.Prid, ProductIdentifier = item.ProductId, Base64EncodedTransactionReceipt = "cmVjZWlwdA==" };
        Assert.EndsWith("HoldPaymentData=[StoreKitServerPaymentData: TestState=0, Base64EncodedTransactionReceipt=cmVjZWlwdA==, IapState=0, ProductIdentifier=gold.100, ServerProid=77]]", item.ToString());
    }
}
