// Stand-in for the Google in-app billing plug-in (iabWrapper). No store is here: a purchase
// answers unpaid, [false, message, response], on the next frame.
using System;
using UnityEngine;

public static class iabWrapper
{
    public static void purchase(string productId, int requestCode, string payload, Action<object[]> callback)
    {
        Debug.Log("[iab] purchase " + productId + " payload " + payload);
        Engine.NextFrame(() => callback(new object[] { false, "Purchase canceled: no store on this phone", "1" }));
    }

    public static void dispose()
    {
        Debug.Log("[iab] disposed");
    }
}
