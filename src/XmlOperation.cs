/*
 * Stores string, int and float values by key in an XML file under the application's persistent
 * data folder. Each key is a date element under the PlayerPrefs root, with the key in its name
 * attribute and the text in a value child. Every method reloads the file from disk before it reads
 * or writes, and saves right after a change, so the file holds the state and the static xmlDoc is
 * only a working copy. xmlPath is set in Awake and the file is created in Start, so the static
 * methods depend on this component having started first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using System.IO;

/// <summary>
/// Xml 操作
/// </summary>
public class XmlOperation : MonoBehaviour
{
    /// <summary>
    /// The xml path.
    /// </summary>
    public static string xmlPath = string.Empty;
    public static string xmlPath1 = string.Empty;
    public static string xmlPath2 = string.Empty;
    public static string xmlPath3 = string.Empty;
    /// <summary>
    /// xml 文档对象
    /// </summary>
    static XmlDocument xmlDoc = new XmlDocument { XmlResolver = null };
    static string rootName = "PlayerPrefs";

    /// <summary>
    /// Unity runs Awake before Start, so the path is set before CreateXml uses it.
    /// </summary>
    private void Awake()
    {
        xmlPath = Application.persistentDataPath + "/PlayerPrefs.xml";
    }

    // Use this for initialization
    void Start()
    {
        CreateXml(xmlPath);
    }

    /// <summary>
    /// 创建xml文件
    /// </summary>
    /// <param name="filePath">File path.</param>
    public static void CreateXml(string filePath)
    {
        // An existing file is left untouched; only a missing file gets an empty PlayerPrefs root.
        if (!File.Exists(filePath))
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(rootName);
            doc.AppendChild(root);
            doc.Save(filePath);
        }
        DebugManager.instance.addLog(filePath);
    }

    /// <summary>
    /// 向xml中保存键值对
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    public static void SetString(string name, string value)
    {
        // HasKey chooses between editing the existing entry and appending a new one, which keeps
        // one entry per key as long as values are written through the setters. The file is loaded
        // once here and again in the chosen method.
        if (HasKey(name))
        {
            UpdateXml(name, value);
        }
        else
        {
            AddXml(name, value);
        }
    }

    /// <summary>
    /// 通过Key取xml中的值
    /// </summary>
    /// <returns>The string.</returns>
    /// <param name="name">Name.</param>
    public static string GetString(string name)
    {
        if (HasKey(name))
        {
            xmlDoc.Load(xmlPath);
            // Expects the file to have a PlayerPrefs root; without one, SelectSingleNode returns
            // null and this line throws. The foreach casts every child to XmlElement, so the root
            // should contain only elements.
            XmlNodeList firstNode = xmlDoc.SelectSingleNode(rootName).ChildNodes;  
            foreach (XmlElement el in firstNode)
            {
                if (el.GetAttribute("name") == name)//如果为我们所指定的键  
                {
                    // Returns the text of the first child element of the first entry with this
                    // name. null comes back when the key is missing or the entry has no child
                    // elements.
                    foreach (XmlElement first in el.ChildNodes)
                    {
                        Debug.Log(first.InnerText);
                        return first.InnerText;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 设置int类型的键值对
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    public static void SetInt(string name, int value)
    {
        string newValue = value.ToString();
        if (HasKey(name))
        {
            UpdateXml(name, newValue);
        }
        else
        {
            AddXml(name, newValue);
        }
    }

    /// <summary>
    /// 取int类型的值，取不到返回-1
    /// </summary>
    /// <returns>The int.</returns>
    /// <param name="name">Name.</param>
    public static int GetInt(string name)
    {
        if (HasKey(name))
        {
            xmlDoc.Load(xmlPath);
            XmlNodeList firstNode = xmlDoc.SelectSingleNode(rootName).ChildNodes;
            foreach (XmlElement el in firstNode)
            {
                if (el.GetAttribute("name") == name)
                {
                    foreach (XmlElement first in el.ChildNodes)
                    {
                        Debug.Log(first.InnerText);
                        // int.Parse throws a FormatException if the stored text is not an integer,
                        // for example text written with SetString. SetInt("level", 3) stores "3",
                        // which reads back as 3.
                        return int.Parse(first.InnerText);
                    }
                }
            }
        }
        // A stored -1 and a missing key both return -1.
        return -1;
    }

    /// <summary>
    /// 设置float类型的键值对
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    public static void SetFloat(string name, float value)
    {
        // Written and read in the invariant culture, so a change of the device's locale reads the
        // same value.
        string newValue = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        if (HasKey(name))
        {
            UpdateXml(name, newValue);
        }
        else
        {
            AddXml(name, newValue);
        }
    }

    /// <summary>
    /// 取float类型的值，如果取不到，返回值为-1f
    /// </summary>
    /// <returns>The float.</returns>
    /// <param name="name">Name.</param>
    public static float GetFloat(string name)
    {
        if (HasKey(name))
        {
            xmlDoc.Load(xmlPath);
            XmlNodeList firstNode = xmlDoc.SelectSingleNode(rootName).ChildNodes;
            foreach (XmlElement el in firstNode)
            {
                if (el.GetAttribute("name") == name)
                {
                    foreach (XmlElement first in el.ChildNodes)
                    {
                        Debug.Log(first.InnerText);
                        // Uses the invariant culture, as SetFloat does, so "1.5" reads as 1.5
                        // whatever the device locale.
                        return float.Parse(first.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
        }
        // A stored -1 also returns -1f, so it cannot be told apart from a missing key.
        return -1f;
    }

    /// <summary>
    /// 判断xml中是否存在此key的值
    /// </summary>
    /// <returns><c>true</c>, if key was wased, <c>false</c> otherwise.</returns>
    /// <param name="name">Name.</param>
    public static bool HasKey(string name)
    {
        // Returns false when the file does not exist yet. A match is the first element whose name
        // attribute equals the key exactly, case included.
        if (File.Exists(xmlPath))
        {
            xmlDoc.Load(xmlPath);
            XmlNodeList firstNode = xmlDoc.SelectSingleNode(rootName).ChildNodes;
            foreach (XmlElement el in firstNode)
            {
                if (el.GetAttribute("name") == name)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 更新xml文件
    /// xml格式：
    /// <date name="userName">
    ///      <value>player</value>
    ///  </date>
    /// <date name="userAge">
    ///      <value>21</value>
    ///  </date>
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    public static void UpdateXml(string name, string value)
    {
        xmlDoc.Load(xmlPath);
        XmlNodeList firstNodes = xmlDoc.SelectSingleNode(rootName).ChildNodes;//获取根节点的所有子节点 
        foreach (XmlElement el in firstNodes)
        {
            // Only the first entry with this name is changed, though every value child inside it
            // is updated. If no entry matches, the file is saved unchanged.
            if (el.GetAttribute("name") == name)
            {
                foreach (XmlElement first in el.ChildNodes)
                {
                    //修改xml中对应的值
                    if (first.Name == "value")
                    {
                        first.InnerText = value;
                    }
                }
                break;
            }
        }
        xmlDoc.Save(xmlPath);
    }

    /// <summary>
    /// 向xml中添加项
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="value">Value.</param>
    public static void AddXml(string name, string value)
    {
        // Uses its own document, loaded fresh from xmlPath, rather than the shared xmlDoc. No
        // duplicate check is made here, so calling it directly with an existing key adds a second
        // entry that HasKey and the getters never reach, since they stop at the first match.
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(xmlPath);
        XmlNode root = doc.SelectSingleNode(rootName);//查找根节点
        XmlElement x_new = doc.CreateElement("date");
        x_new.SetAttribute("name", name);
        XmlElement x_newValue = doc.CreateElement("value");
        x_newValue.InnerText = value;
        x_new.AppendChild(x_newValue);
        root.AppendChild(x_new);
        doc.AppendChild(root);
        doc.Save(xmlPath);
    }

    /// <summary>
    /// 向xml中删除某个值
    /// </summary>
    /// <param name="name">Name.</param>
    public static void DeleteKey(string name)
    {
        if (File.Exists(xmlPath))
        {
            xmlDoc.Load(xmlPath);
            XmlNodeList xnl = xmlDoc.SelectSingleNode(rootName).ChildNodes;
            foreach (XmlElement xel in xnl)//遍历所有子节点 
            {
                if (xel.GetAttribute("name") == name)//如果name等于指定的键 
                {
                    // RemoveAll clears the entry's attributes and children. Its name attribute is
                    // gone, so HasKey no longer finds it, but an empty date element stays in the
                    // file.
                    xel.RemoveAll();//删除该节点的全部内容
                }
            }
            xmlDoc.Save(xmlPath);
        }
    }

    /// <summary>
    /// 读取xml
    /// </summary>
    /// <param name="path">Path.</param>
    public static void ReadXml(string path)
    {
        // Loads the file at the given path, not at xmlPath, into the shared document and only logs
        // it. For an entry holding 21, it logs the name line and then "value = 21".
        if (File.Exists(path))
        {
            xmlDoc.Load(path);
            XmlNodeList xnl = xmlDoc.SelectSingleNode(rootName).ChildNodes;//获取节点中的所有子节点. 
            foreach (XmlElement xel in xnl)
            {
                Debug.Log("Name: " + xel.GetAttribute("name"));
                string log = "value";
                //遍历同根节点下不同key值的节点
                foreach (XmlElement node in xel)
                {
                    log += " = " + node.InnerText;
                }
                Debug.Log(log);
            }
        }
    }

    /// <summary>
    /// 清除xml中所有的数据
    /// </summary>
    public static void DeleteAll()
    {
        // Unlike HasKey and DeleteKey, this does not check that the file exists, so Load throws if
        // it is missing. RemoveAll leaves an empty PlayerPrefs root, so later calls still find the
        // root element.
        xmlDoc.Load(xmlPath);
        XmlNode root = xmlDoc.SelectSingleNode(rootName);
        if (root != null)
        {
            root.RemoveAll();
        }
        xmlDoc.Save(xmlPath);
    }
}
