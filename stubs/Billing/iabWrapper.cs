// Stand-in for the Google in-app billing plug-in (iabWrapper). No store is here: a purchase
// answers unpaid, [false, message, response], on the next frame. Only a test may set
// AnswerPaidForTests, for [true, purchase info, signature].
using System;
using UnityEngine;

public static class iabWrapper
{
    public static bool AnswerPaidForTests;

    public static void purchase(string productId, int requestCode, string payload, Action<object[]> callback)
    {
        Debug.Log("[iab] purchase " + productId + " payload " + payload);
        object[] answer = AnswerPaidForTests
            ? new object[] { true, "{\"productId\":\"" + productId + "\",\"developerPayload\":\"" + payload + "\"}", "test-signature" }
            : new object[] { false, "Purchase canceled: no store on this phone", "1" };
        Engine.NextFrame(() => callback(answer));
    }

    public static void dispose()
    {
        Debug.Log("[iab] disposed");
    }
}
