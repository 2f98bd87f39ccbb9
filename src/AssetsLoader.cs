/*
 * Reads an XML file of asset pack entries into a list of NodeData objects. XmlSerializer fills
 * AssetsLoader.AllNode from repeated "Node" elements, and each element's attributes fill PackName,
 * Type, Depends and Ignore. LoadAssetsXML is the only entry point and returns null when the file
 * is absent.
 */
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;

#region NodeData

/// <summary>
/// One pack entry; only the four public fields marked XmlAttribute are read from or written to the
/// XML.
/// </summary>
public class NodeData
{
	const string configroot = "Assets/";
	const string rootdir = "Assets/Editor/";
	const string extendConfig = ".txt";
	const string extendPlayer = ".unity3d";
	const string extendAssets = ".assetbundle";

    //EntryPoint MemberVariables
    [XmlAttribute]
    public string PackName;
    [XmlAttribute]
    public string Type;
    [XmlAttribute]
    public string Depends;
    [XmlAttribute]
    public string Ignore;

	public NodeData()
	{
	}

    public void log(string prefix)
    {
    }
}

#endregion

public class AssetsLoader
{
	/// <summary>
	/// Each "Node" child of the root becomes one NodeData entry, in document order.
	/// </summary>
	[XmlElementAttribute("Node")]
    public System.Collections.Generic.List<NodeData> AllNode;
    
    public AssetsLoader()
    {
        // Starts non-null so a root with no Node elements yields an empty list.
        AllNode = new List<NodeData>();
    }
    
    
    public static AssetsLoader LoadAssetsXML(string path)
    {       
        // A missing file gives null rather than an exception, so callers must check the result.
        if (!File.Exists(path))
        {
            return null;
        }
       
        XmlRootAttribute root = new XmlRootAttribute();
        XmlSerializer serializer = new XmlSerializer(typeof(AssetsLoader), root);
        {
            using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // With no resolver, external resources that the document refers to are not fetched
                // while parsing.
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    AssetsLoader assetsLoader = (AssetsLoader)serializer.Deserialize(reader);
                    return assetsLoader;
                }
            }
        }
    }
}
