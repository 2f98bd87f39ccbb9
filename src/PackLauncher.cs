/*
 * Defines the XML entry type and a component that instantiates the listed prefabs one per frame.
 * StartLaunch loads the list and starts the Launch coroutine, which loads each entry through
 * ResourceManager, instantiates it and waits a frame. The first entry that fails to load shows a
 * message box, logs, and stops the rest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaunchXmlNode
{
    [System.Xml.Serialization.XmlAttribute]
    public string PackName;

    [System.Xml.Serialization.XmlAttribute]
    public string PrefabName;
}

public class PackLauncher : MonoBehaviour
{
    private LaunchXmlLoader m_LaunchXmlLoader;

    public void StartLaunch(string xmlPath)
    {
        m_LaunchXmlLoader = LaunchXmlLoader.LoadLaunchXML(xmlPath);

        StartCoroutine(Launch());
    }

    private IEnumerator Launch()
    {
        // Entries are instantiated in the document order of their Node elements.
        foreach (LaunchXmlNode node in m_LaunchXmlLoader.AllNode)
        {
            Object obj = ResourceManager.Instance.Load(node.PackName, node.PrefabName);
            if (obj == null)
            {
                UpdateMsgBox.Instance.Show("Launch load failed! PackName=" + node.PackName + " PrefabName=" + node.PrefabName);
                Debug.LogError("Launch load failed! PackName=" + node.PackName + " PrefabName=" + node.PrefabName);
                yield break;
            }

            Instantiate(obj);

            yield return null;
        } 
    }
}
