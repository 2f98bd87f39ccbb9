/*
 * Reads a list of pack-and-prefab entries from an XML file with XmlSerializer, each Node element
 * becoming one LaunchXmlNode in AllNode. A missing file logs an error and yields null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class LaunchXmlLoader
{
    [XmlElement("Node")]
    public List<LaunchXmlNode> AllNode;

    public LaunchXmlLoader()
    {
        AllNode = new List<LaunchXmlNode>();
    }

    //从文件加载xml对象
    public static LaunchXmlLoader LoadLaunchXML(string path)
    {
        if (!File.Exists(path))
        {
            Debug.LogError("Load launch xml failed! path is " + path);
            return null;
        }
        XmlRootAttribute xRoot = new XmlRootAttribute();
        XmlSerializer serializer = new XmlSerializer(typeof(LaunchXmlLoader), xRoot);
        // FileShare.None keeps other opens of the file out while it is being read.
        using (Stream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
        {
            LaunchXmlLoader xmlNode = (LaunchXmlLoader)serializer.Deserialize(fs);
            return xmlNode;
        }
    }
}
