/*
 * Keeps a settable static bundle name and a coroutine that loads a scene by its index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChannelUtil
{

    private static string m_ChannelBundleName = "Channel";
    public static string ChannelBundleName
    {
        get { return m_ChannelBundleName; }
        set { m_ChannelBundleName = value; }
    }

    public static IEnumerator LoadScene(int sceneId)
    {
        Application.LoadLevel(sceneId);
        // The yield is what makes the method an iterator.
        yield return 1;
    }
}
