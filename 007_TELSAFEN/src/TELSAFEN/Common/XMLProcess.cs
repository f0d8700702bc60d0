/*
 * Stores and edits data in a single XML file whose path is fixed at construction; the constructors
 * create that file, and any missing directories, with an empty root element when it does not
 * exist. Callers reach the file in four ways. XPath calls read or edit single nodes and
 * attributes. Reflection maps objects to attribute-only elements grouped under the root and
 * matched by an Id property. XmlNodeAttributeValue descriptors are matched by element name and a
 * unique attribute anywhere in the tree. DataSet calls work on rows of the first inferred table.
 * Each public operation loads the file fresh, changes an in-memory XmlDocument or DataSet and,
 * when it saves, rewrites the whole file, so no document is kept between calls. The object and
 * descriptor paths find nothing unless the file's root element carries the name this instance
 * holds.
 */
using System;
using System.Data;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

namespace TelsaFen.Common
{
    public class XMLProcess
    {
        /// <summary>
        /// Set only by the constructors. Every load and save in the class goes through this path.
        /// </summary>
        private string xmlFileFullName;
        public string XmlFileFullName
        {
            get { return xmlFileFullName; }
        }

        /// <summary>
        /// Root element name and the first step of every object path, for example "xmls/Users" for
        /// a group named Users.
        /// </summary>
        private readonly string topNodeName = "xmls";

        /// <summary>
        /// Constructing the object already touches the disk, because a missing file is created here
        /// with the root "xmls".
        /// </summary>
        public XMLProcess(string xmlFileFullName)
        {
            this.xmlFileFullName = xmlFileFullName;
            CreateFileWhileFileNotExist();
        }

        public XMLProcess(string xmlFileFullName, string topNodeName)
        {
            // The name is assigned before the file check, so a missing file is created with the
            // root name given here. Every later lookup then uses the same name.
            this.xmlFileFullName = xmlFileFullName;
            this.topNodeName = topNodeName;
            CreateFileWhileFileNotExist();
        }

        /// <summary>
        /// 为指定用户设置指定目录的访问权限
        /// </summary>
        /// <param name="user"></param>
        /// <param name="folder"></param>
        /// <returns></returns>
        private static bool SetFileAccess(string user, string folder)
        {
            System.Security.AccessControl.FileSystemRights Rights = System.Security.AccessControl.FileSystemRights.FullControl;
            //设置访问目录权限规则
            System.Security.AccessControl.FileSystemAccessRule AccessRule = new System.Security.AccessControl.FileSystemAccessRule(user, Rights,
                System.Security.AccessControl.InheritanceFlags.None, System.Security.AccessControl.PropagationFlags.NoPropagateInherit, System.Security.AccessControl.AccessControlType.Allow);

            System.IO.DirectoryInfo Dir = new System.IO.DirectoryInfo(folder);
            //获取指定目录的访问权限
            System.Security.AccessControl.DirectorySecurity Security = Dir.GetAccessControl(System.Security.AccessControl.AccessControlSections.Access);

            //设置访问权限
            bool isModified;
            Security.ModifyAccessRule(System.Security.AccessControl.AccessControlModification.Set, AccessRule, out isModified);
            if (!isModified)
                return false;

            //设置目录里所有文件和目录的访问权限
            System.Security.AccessControl.InheritanceFlags Inherits = System.Security.AccessControl.InheritanceFlags.ContainerInherit
                | System.Security.AccessControl.InheritanceFlags.ObjectInherit;
            //设置访问目录权限规则
            AccessRule = new System.Security.AccessControl.FileSystemAccessRule(user, Rights,
                Inherits, System.Security.AccessControl.PropagationFlags.InheritOnly, System.Security.AccessControl.AccessControlType.Allow);
            Security.ModifyAccessRule(System.Security.AccessControl.AccessControlModification.Add, AccessRule, out isModified);
            if (!isModified)
                return false;

            //设置访问权限
            Dir.SetAccessControl(Security);
            return true;
        }

        private void CreateFileWhileFileNotExist()
        {
            // An existing file is left as it is even if its root element has another name. Lookups
            // of topNodeName then return null.
            if (!File.Exists(xmlFileFullName))
            {
                string strDirPath = Path.GetDirectoryName(xmlFileFullName);
                // CreateDirectory builds the whole missing chain of parent folders, not just the
                // last one.
                if (!Directory.Exists(strDirPath))
                {
                    Directory.CreateDirectory(strDirPath);
                }
                // A new file holds only an empty root element, such as <xmls />, which is what the
                // group lookups below expect to find.
                XmlDocument xmlDoc = new XmlDocument();
                XmlElement xmlNode = xmlDoc.CreateElement(topNodeName);
                xmlDoc.AppendChild(xmlNode);
                xmlDoc.Save(xmlFileFullName);
            }
        }

        /// <summary>
        /// 创建一个XmlDocument对象，加载xml数据
        /// </summary>
        /// <returns></returns>
        private XmlDocument LoadXml()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched
            // while loading.
            xmlDoc.XmlResolver = null;

            // A missing file yields an empty document with no root, so any SelectSingleNode on it
            // returns null.
            if (File.Exists(xmlFileFullName))
            {
                xmlDoc.Load(xmlFileFullName);
            }

            return xmlDoc;
        }

        /// <summary>
        /// 创建一个XmlDocument对象，加载xml数据
        /// </summary>
        /// <returns></returns>
        private XmlDocument LoadXml(string strPath)
        {
            // Builds the document the same way as the parameterless overload, from the instance's
            // file.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;

            if (File.Exists(xmlFileFullName))
            {
                xmlDoc.Load(xmlFileFullName);
            }

            return xmlDoc;
        }

        /// <summary>
        /// 创建一个XmlDocument对象，加载xml数据
        /// </summary>
        /// <returns></returns>
        private XmlDocument LoadXmlContent(string Xmlcontent)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;

            if (!string.IsNullOrEmpty(Xmlcontent))
            {
                xmlDoc.LoadXml(Xmlcontent);
            }

            return xmlDoc;
        }

        #region 读取

        /// <summary>
        /// 读取XML节点内容
        /// </summary>
        /// <param name="node">基于"/"路径,如Node节点下的子节点aaa的内容为"/Node/aaa"</param>
        /// <returns></returns>
        public string Read(string node)
        {
            string strResult = "";

            XmlDocument xmlDoc = LoadXml();
            // The node argument is an XPath expression evaluated against the whole document, e.g.
            // "/xmls/Name". InnerText joins all descendant text.
            XmlNode xmlNode = xmlDoc.SelectSingleNode(node);

            // A path that matches no node leaves xmlNode null, so this access throws
            // NullReferenceException.
            strResult = xmlNode.InnerText;

            return strResult;
        }

        /// <summary>
        /// 读取XML节点内容
        /// </summary>
        /// <param name="path">XML文件路径</param>
        /// <param name="node">基于"/"路径,如Node节点下的子节点aaa的内容为"/Node/aaa"</param>
        /// <returns></returns>
        public string Read(string path, string node)
        {
            string strResult = "";

            // Loads the instance's file through the one-argument LoadXml.
            XmlDocument xmlDoc = LoadXml(path);
            XmlNode xmlNode = xmlDoc.SelectSingleNode(node);

            strResult = xmlNode.InnerText;

            return strResult;
        }

        /// <summary>
        /// 读取XML节点属性值
        /// </summary>
        /// <param name="path">XML文件路径</param>
        /// <param name="node">基于"/"路径,如Node节点下的子节点aaa的内容为"/Node/aaa"</param>
        /// <param name="attribute">XML节点属性</param>
        /// <returns></returns>
        public string Read(string path, string node, string attribute)
        {
            string strResult = "";

            XmlDocument xmlDoc = LoadXml(path);
            XmlNode xmlNode = xmlDoc.SelectSingleNode(node);

            // An empty attribute name returns the node text. A named attribute that is absent
            // makes the indexer return null, and reading Value then throws.
            strResult = attribute.Equals("") ? xmlNode.InnerText : xmlNode.Attributes[attribute].Value;

            return strResult;
        }

        /// <summary>
        /// 读取XML文件中所有的指定类型对象
        /// </summary>
        /// <typeparam name="T">指定类型</typeparam>
        /// <returns>对象集合</returns>
        public List<T> Read<T>() where T : new()
        {
            List<T> lstResult = new List<T>();
            try
            {
                // The type's XmlNodeAttribute supplies the name of the group element that holds
                // all stored objects of that type.
                XmlNodeAttribute xmlNodeAttribute = ReflexHelper.GetCustomdAttribute<XmlNodeAttribute>(typeof(T));
                if (xmlNodeAttribute == null || string.IsNullOrEmpty(xmlNodeAttribute.ParentNodeName))
                {
                    // Returns null rather than an empty list when the type has no usable group
                    // name, so callers can tell the two cases apart.
                    return null;
                }

                // With the default root and a group named Users, the path is "xmls/Users".
                // ReadAllChild returns null when that group element does not exist yet.
                XmlNodeList xmlNodeList = ReadAllChild(topNodeName + "/" + xmlNodeAttribute.ParentNodeName);
                if (xmlNodeList != null)
                {
                    T t;
                    // The foreach casts every child to XmlElement, so a comment node among the
                    // children throws InvalidCastException, which the catch below handles.
                    foreach (XmlElement xmlElement in xmlNodeList)
                    {
                        // An element without attributes converts to default(T). For a reference
                        // type that is null and the element is skipped.
                        t = XmlElementToObjectNode<T>(xmlElement);
                        if (t != null)
                        {
                            lstResult.Add(t);
                        }
                    }

                }
                return lstResult;
            }
            catch (Exception ex)
            {
                // On any failure the exception is logged and the objects converted before the
                // failure are still returned.
                LogHelper.Exception(this, ex);
                return lstResult;
            }
        }

        /// <summary>
        /// 取XML文件中指定节点下所有的子节点
        /// </summary>
        /// <param name="node">基于"/"路径,如Node节点下的所有子节点为"/Node"</param>
        /// <returns>XmlNodeList</returns>
        public XmlNodeList ReadAllChild(string node)
        {
            // The list comes from a document that is discarded after this call, so changes made to
            // its nodes are never saved.
            XmlDocument xmlDoc = LoadXml();
            XmlNode xmlNode = xmlDoc.SelectSingleNode(node);
            if (xmlNode != null)
            {
                // ChildNodes also contains non-element children such as comments and text.
                return xmlNode.ChildNodes;
            }
            return null;
        }

        /// <summary>
        /// 将XML文件的第一个表加载为DataView
        /// </summary>
        /// <param name="strWhere">筛选条件</param>
        /// <param name="strSort">排序依据</param>
        /// <returns></returns>
        public DataView GetDataViewByXml(string strWhere, string strSort)
        {
            DataSet ds = new DataSet();
            // ReadXml infers tables from the file's structure. Tables[0] is the first inferred
            // table, and a file yielding no table throws here.
            ds.ReadXml(xmlFileFullName);
            DataView dv = new DataView(ds.Tables[0]);
            // A null argument leaves sort or filter unset. The strings use DataView expression
            // syntax, e.g. Sort "Name DESC" and RowFilter "Age > 30".
            if (strSort != null)
            {
                dv.Sort = strSort;//排序
            }
            if (strWhere != null)
            {
                dv.RowFilter = strWhere;//筛选条件
            }

            return dv;
        }
       
        /// <summary>
        /// 将XML数据库加载到DataSet中
        /// </summary>
        /// <param name="strXmlPath">XML文件路径及文件名</param>
        /// <returns></returns>
        public DataSet GetDataSetByXml(string strXmlPath)
        {
            DataSet ds;

            try
            {
                ds = new DataSet();
                // Reads the instance's file.
                ds.ReadXml(xmlFileFullName);

                // Null is returned both when no table is inferred and when reading fails, so a
                // caller cannot tell these apart.
                if (ds.Tables.Count > 0)
                {
                    return ds;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region 添加

        /// <summary>
        /// 添加或更新一个XmlAttributeValue到XML文件中
        /// </summary>
        /// <param name="xmlNodeAttribute">XmlNodeAttributeValue对象</param>
        /// <returns></returns>
        public bool Save(XmlNodeAttributeValue xmlNodeAttribute)
        {
            // Wraps the single descriptor so both overloads share one load and one save.
            return Save(new List<XmlNodeAttributeValue>() { xmlNodeAttribute });
        }

        /// <summary>
        /// 添加或更新XmlAttributeValue集合到XML文件中
        /// </summary>
        /// <param name="lstXmlNodeAttributes">XmlNodeAttributeValue对象集合</param>
        /// <returns></returns>
        public bool Save(List<XmlNodeAttributeValue> lstXmlNodeAttributes)
        {
            // A null or empty list returns false without reading or writing the file.
            if (lstXmlNodeAttributes == null || lstXmlNodeAttributes.Count == 0)
            {
                return false;
            }

            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            // Loads directly rather than through LoadXml, so a missing file throws
            // FileNotFoundException here.
            xDoc.Load(xmlFileFullName);
            XmlNode xRootNode;
            XmlNodeList xParentNodeList;
            XmlElement xChildElement, xParentElement;
            foreach (XmlNodeAttributeValue xmlNodeAttribute in lstXmlNodeAttributes)
            {
                // The root is selected again for each descriptor.
                xRootNode = xDoc.SelectSingleNode(topNodeName);
                if (xRootNode == null)//可以根据实际情况设置根节点
                {
                    xRootNode = xDoc.CreateElement(xmlNodeAttribute.ParentNodeName);
                    XmlNode xNode = xDoc.SelectSingleNode(topNodeName);
                    xNode.AppendChild(xRootNode);
                }
                xParentNodeList = xRootNode.ChildNodes;
                // Searches the whole tree below the root and takes the first element in document
                // order with the descriptor's NodeName and unique attribute value.
                xChildElement = GetXmlElement(xParentNodeList, xmlNodeAttribute);
                // There are three outcomes. A found element gets its attributes updated. A missing
                // element with a parent value is created. A missing element without a parent value
                // causes the descriptor to be skipped without notice.
                if (xChildElement == null && !string.IsNullOrEmpty(xmlNodeAttribute.UniqueParentAttrValue))
                {
                    // The parent may sit anywhere in the tree. When none matches, a new parent is
                    // appended directly under the root.
                    xParentElement = GetParentXmlElement(xParentNodeList, xmlNodeAttribute);
                    if (xParentElement == null)
                    {
                        xParentElement = xDoc.CreateElement(xmlNodeAttribute.ParentNodeName);
                        // Example: ParentNodeName "Group" with name="A", NodeName "Item" with
                        // key="k1". On an empty file this yields <xmls><Group name="A"><Item
                        // key="k1" .../></Group></xmls>.
                        xParentElement.SetAttribute(xmlNodeAttribute.UniqueParentAttrName, xmlNodeAttribute.UniqueParentAttrValue);
                        xRootNode.AppendChild(xParentElement);
                    }


                    xChildElement = xDoc.CreateElement(xmlNodeAttribute.NodeName);
                    // The unique attribute is set first. An entry with the same name in
                    // AttributeNameValues then overwrites it, because SetAttribute replaces
                    // existing values.
                    xChildElement.SetAttribute(xmlNodeAttribute.UniqueAttrName, xmlNodeAttribute.UniqueAttrValue);
                    foreach (KeyValuePair<string, string> keyValuePair in xmlNodeAttribute.AttributeNameValues)
                    {
                        xChildElement.SetAttribute(keyValuePair.Key, keyValuePair.Value);
                    }

                    xParentElement.AppendChild(xChildElement);
                }
                else if (xChildElement != null)
                {
                    // Only the listed attributes are added or overwritten. Other attributes
                    // already on the element stay.
                    foreach (KeyValuePair<string, string> keyValuePair in xmlNodeAttribute.AttributeNameValues)
                    {
                        xChildElement.SetAttribute(keyValuePair.Key, keyValuePair.Value);
                    }

                }

            }
            // Saved once after all descriptors, and true is returned even when no descriptor
            // matched or was added.
            xDoc.Save(xmlFileFullName);
            return true;
        }

        /// <summary>
        /// 添加或更新一个对象到XML文件中
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="obj">对象</param>
        /// <returns></returns>
        public bool Save<T>(T obj) where T : new()
        {
            //获取XML序列化属性
            XmlNodeAttribute xmlNode = ReflexHelper.GetCustomdAttribute<XmlNodeAttribute>(typeof(T));
            // The attribute is checked before loading, so false means the file was neither read
            // nor written.
            if (xmlNode == null || string.IsNullOrEmpty(xmlNode.ParentNodeName))
            {
                return false;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlFileFullName);
            // A single object is wrapped in a list so all object saves share SetValue.
            SetValue<T>(xmlDoc, xmlNode, new List<T>() { obj });

            //更新XML文件
            xmlDoc.Save(xmlFileFullName);
            return true;
        }

        /// <summary>
        /// 添加或更新两个不同的对象到XML文件中
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <returns></returns>
        public bool Save<T, S>(T tObj, S sObj)
            where T : new()
            where S : new()
        {
            //获取XML序列化属性
            XmlNodeAttribute xmlNode = ReflexHelper.GetCustomdAttribute<XmlNodeAttribute>(typeof(T));
            if (xmlNode == null || string.IsNullOrEmpty(xmlNode.ParentNodeName))
            {
                return false;
            }
            // Every type's attribute is checked before the file is loaded, so any missing one
            // returns false with nothing written.
            XmlNodeAttribute sxmlNode = ReflexHelper.GetCustomdAttribute<XmlNodeAttribute>(typeof(S));
            if (sxmlNode == null || string.IsNullOrEmpty(sxmlNode.ParentNodeName))
            {
                return false;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlFileFullName);
            // Both objects are written into one in-memory document and saved once. Types sharing a
            // group name share one group element.
            SetValue<T>(xmlDoc, xmlNode, new List<T>() { tObj });
            SetValue<S>(xmlDoc, sxmlNode, new List<S>() { sObj });
            //更新XML文件
            xmlDoc.Save(xmlFileFullName);
            return true;
        }

        /// <summary>
        /// 添加或更新三个不同的对象到XML文件中
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <returns></returns>
        public bool Save<T, S, K>(T tObj, S sObj, K kObj)
            where T : new()
            where S : new()
            where K : new()
        {
            //获取XML序列化属性
            XmlNodeAttribute xmlNode = ReflexHelper.GetCustomdAttribute<XmlNodeAttribute>(typeof(T));
            if (xmlNode == null || string.IsNullOrEmpty(xmlNode.ParentNodeName))
            {
                return false;
            }
            XmlNodeAttribute sxmlNode = ReflexHelper.GetCustomdAttribute<XmlNodeAttribute>(typeof(S));
            if (sxmlNode == null || string.IsNullOrEmpty(sxmlNode.ParentNodeName))
            {
                return false;
            }
            // As in the two-type overload, the third type is validated before any load, and all
            // three writes end in one save.
            XmlNodeAttribute kxmlNode = ReflexHelper.GetCustomdAttribute<XmlNodeAttribute>(typeof(K));
            if (kxmlNode == null || string.IsNullOrEmpty(kxmlNode.ParentNodeName))
            {
                return false;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlFileFullName);
            SetValue<T>(xmlDoc, xmlNode, new List<T>() { tObj });
            SetValue<S>(xmlDoc, sxmlNode, new List<S>() { sObj });
            SetValue<K>(xmlDoc, kxmlNode, new List<K>() { kObj });
            //更新XML文件
            xmlDoc.Save(xmlFileFullName);
            return true;
        }

        /// <summary>
        /// 添加或更新对象集合到XML文件中
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="lstObjs">对象集合</param>
        /// <returns></returns>
        public bool Save<T>(List<T> lstObjs)
            where T : new()
        {
            //获取XML序列化属性
            XmlNodeAttribute xmlNode = ReflexHelper.GetCustomdAttribute<XmlNodeAttribute>(typeof(T));
            if (xmlNode == null || string.IsNullOrEmpty(xmlNode.ParentNodeName))
            {
                return false;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlFileFullName);
            // A null list throws inside SetValue after loading but before saving, so the file
            // stays unchanged.
            SetValue<T>(xmlDoc, xmlNode, lstObjs);

            //更新XML文件
            xmlDoc.Save(xmlFileFullName);
            return true;
        }

        /// <summary>
        /// 添加或更新并删除对象集合到XML文件中
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="lstUpdateObjs">更新对象集合</param>
        /// <param name="lstDeleteObjs">删除对象集合</param>
        /// <returns></returns>
        public bool Save<T>(List<T> lstUpdateObjs, List<T> lstDeleteObjs)
            where T : new()
        {
            //获取XML序列化属性
            XmlNodeAttribute xmlNode = ReflexHelper.GetCustomdAttribute<XmlNodeAttribute>(typeof(T));
            if (xmlNode == null || string.IsNullOrEmpty(xmlNode.ParentNodeName))
            {
                return false;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlFileFullName);
            // Deletions run before updates, and their result is ignored; the file is saved in any
            // case. Example: an object with Id "5" in both lists is removed, then SetValue no
            // longer finds it and appends it again at the end of the group.
            Delete<T>(xmlDoc, xmlNode, lstDeleteObjs);
            // lstUpdateObjs must not be null, since Count is read here.
            if (lstUpdateObjs.Count > 0)
            {
                SetValue<T>(xmlDoc, xmlNode, lstUpdateObjs);
            }
            //更新XML文件
            xmlDoc.Save(xmlFileFullName);
            return true;
        }

        /// <summary>
        /// 添加或更新XmlDocument
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="xmlDoc">XmlDocument</param>
        /// <param name="xmlNode">XML属性</param>
        /// <param name="lstObjs">对象集合</param>
        private void SetValue<T>(XmlDocument xmlDoc, XmlNodeAttribute xmlNode, List<T> lstObjs)
            where T : new()
        {
            bool bIsAdd = false;

            // The group element is looked up under the root and created at the end of the root
            // when absent. This needs a root named topNodeName, or the AppendChild below throws.
            XmlNode xmlRoot = xmlDoc.SelectSingleNode(topNodeName + "/" + xmlNode.ParentNodeName);
            if (xmlRoot == null)
            {
                xmlRoot = xmlDoc.CreateElement(xmlNode.ParentNodeName);
                XmlNode xmlChild = xmlDoc.SelectSingleNode(topNodeName);
                xmlChild.AppendChild(xmlRoot);
            }

            // ChildNodes is a live list, so elements appended for earlier objects are seen by
            // later ones. Two objects with the same Id in one list end in one element carrying the
            // second object's values.
            XmlNodeList xmlNodeList = xmlRoot.ChildNodes;
            XmlElement xmlElement = null;
            List<PropertyInfo> properties = null;
            foreach (T obj in lstObjs)
            {
                bIsAdd = false;
                xmlElement = GetXmlElement<T>(xmlNodeList, obj);
                // Properties come from the runtime type, which may be a subclass of T, so its
                // extra marked properties are written too.
                properties = ReflexHelper.GetCustomProperties<XmlAttribute>(obj.GetType());
                if (xmlElement == null)
                {
                    bIsAdd = true;
                    // New elements take NodeName from the type's attribute. A matched element
                    // keeps the name it already has.
                    xmlElement = xmlDoc.CreateElement(xmlNode.NodeName);
                }
                foreach (PropertyInfo pInfo in properties)
                {
                    // Each selected property becomes an attribute named exactly like the property.
                    // Attributes on the element that match no property are kept.
                    xmlElement.SetAttribute(pInfo.Name, ReflexHelper.GetValue<string>(pInfo, obj));
                }
                if (bIsAdd)
                {
                    // New elements go to the end of the group, while updated ones keep their
                    // position.
                    xmlRoot.AppendChild(xmlElement);
                }
            }
        }
        #endregion

        #region 插入


        public void Insert(string path, string node, string element, string attribute, string value)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlFileFullName);
            XmlNode xmlNode = xmlDoc.SelectSingleNode(node);
            XmlElement xmlElement;
            // There are four cases. With no element, a non-empty attribute is set on the matched
            // node and an empty one changes nothing. With an element, a new child is made that
            // holds the value as text or as the named attribute.
            if (element.Equals(""))
            {
                if (!attribute.Equals(""))
                {
                    // The cast requires the XPath to select an element. Any other node kind throws
                    // InvalidCastException.
                    xmlElement = (XmlElement)xmlNode;
                    xmlElement.SetAttribute(attribute, value);
                }
            }
            else
            {
                xmlElement = xmlDoc.CreateElement(element);
                if (attribute.Equals(""))
                {
                    xmlElement.InnerText = value;
                }
                else
                {
                    xmlElement.SetAttribute(attribute, value);
                }

                // The new child is appended after the matched node's existing children.
                xmlNode.AppendChild(xmlElement);
            }


            // The file is rewritten even in the case where nothing changed.
            xmlDoc.Save(xmlFileFullName);
        }

        public void Insert(string path, string node, string element, string[][] strList)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlFileFullName);
            XmlNode xmlNode = xmlDoc.SelectSingleNode(node);
            XmlElement xmlElement = xmlDoc.CreateElement(element);

            string strAttribute = "";
            string strValue = "";
            // Index 0 of each row is the attribute name, and any later index overwrites the value,
            // so the last entry wins. Both variables carry over between rows: rows {"a","1"} and
            // {"b"} give a="1" and b="1".
            for (int i = 0; i < strList.Length; i++)
            {
                for (int j = 0; j < strList[i].Length; j++)
                {
                    if (j == 0)
                        strAttribute = strList[i][j];
                    else
                        strValue = strList[i][j];
                }
                // An empty name sets the element's text, so of several such rows only the last
                // text remains.
                if (strAttribute.Equals(""))
                {
                    xmlElement.InnerText = strValue;
                }
                else
                    xmlElement.SetAttribute(strAttribute, strValue);
            }
            // Each call appends exactly one new element built from all rows.
            xmlNode.AppendChild(xmlElement);
            xmlDoc.Save(xmlFileFullName);
        }

        public bool WriteXmlByDataSet(string strXmlPath, string[] Columns, string[] ColumnValue)
        {
            string strXsdPath = strXmlPath.Substring(0, strXmlPath.IndexOf(".")) + ".xsd";

            DataSet ds = new DataSet();
            //加载XML结构
            ds.ReadXmlSchema(xmlFileFullName);
            //加载XML数据
            ds.ReadXml(xmlFileFullName);

            //获取需要更改的DataTable
            DataTable dt = ds.Tables[0];
            // NewRow takes its columns from the table read from the file, so only existing column
            // names can be filled.
            DataRow newRow = dt.NewRow(); //建立新行

            // Columns and ColumnValue pair by index, and ColumnValue must be at least as long. A
            // column name missing from the table throws ArgumentException.
            for (int i = 0; i < Columns.Length; i++)
            {
                newRow[Columns[i]] = ColumnValue[i];
            }

            dt.Rows.Add(newRow);

            //确认更改并保存
            dt.AcceptChanges();
            // Changes are committed before writing, and WriteXml then writes the current rows back
            // over the file.
            ds.AcceptChanges();
            ds.WriteXml(xmlFileFullName);

            // Returns true on every path that finishes. Failures surface as exceptions instead.
            return true;

        }
        #endregion

        #region 更新
        public void Update(string node, string value)
        {
            XmlDocument xmlDoc = LoadXml();
            XmlNode xmlNode = xmlDoc.SelectSingleNode(node);
            // Setting InnerText replaces all child nodes, including child elements, with a single
            // text node.
            xmlNode.InnerText = value;
            xmlDoc.Save(xmlFileFullName);
        }

        public void Update(string node, string attribute, string value)
        {
            // The selected node must be an element. An empty attribute name sets its text instead
            // of an attribute.
            XmlDocument xmlDoc = LoadXml(xmlFileFullName);
            XmlNode xmlNode = xmlDoc.SelectSingleNode(node);
            XmlElement xmlElement = (XmlElement)xmlNode;
            if (attribute.Equals(""))
                xmlElement.InnerText = value;
            else
                xmlElement.SetAttribute(attribute, value);
            xmlDoc.Save(xmlFileFullName);
        }

        public bool UpdateXmlRow(string strXmlPath, string[] Columns, string[] ColumnValue, string strWhereColumnName, string strWhereColumnValue)
        {
            string strXsdPath = strXmlPath.Substring(0, strXmlPath.IndexOf(".")) + ".xsd";

            DataSet ds = new DataSet();

            //加载XML结构
            ds.ReadXmlSchema(xmlFileFullName);
            //加载XML数据
            ds.ReadXml(xmlFileFullName);

            // Only the first table of the DataSet is searched.
            if (ds.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Only the stored value is trimmed, and the comparison is case-sensitive: a
                    // stored " 7 " matches "7", but the argument " 7" matches nothing.
                    if (ds.Tables[0].Rows[i][strWhereColumnName].ToString().Trim().Equals(strWhereColumnValue))
                    {
                        for (int j = 0; j < Columns.Length; j++)
                            ds.Tables[0].Rows[i][Columns[j]] = ColumnValue[j];

                        // Only the first matching row is changed, then the file is written and the
                        // method returns at once.
                        ds.AcceptChanges();
                        ds.WriteXml(xmlFileFullName);
                        return true;
                    }
                }
            }

            // False means the table was empty or no row matched, and the file was not written.
            return false;
        }
        #endregion

        #region 删除

        /// <summary>
        /// 删除XML文件节点下的所有内容
        /// </summary>
        /// <param name="node">
        /// 文件基于"/"的路径如:Node
        /// 或包含属性值路径:Node/@id='comment',这表示删除路径为Node且
        /// 属性id值为comment的节点下所有内容
        /// </param>
        /// <returns>成功返回true.失败返回false</returns>
        public bool Delete(string node)
        {
            XmlDocument xmlDoc = LoadXml(xmlFileFullName);
            XmlNode xmlNode = xmlDoc.SelectSingleNode(node);
            // Removes the node with its whole subtree. A path matching nothing throws
            // NullReferenceException.
            xmlNode.ParentNode.RemoveChild(xmlNode);

            xmlDoc.Save(xmlFileFullName);

            return true;
        }

        /// <summary>
        /// 删除XML中保存的对象
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="obj">T对象</param>
        /// <returns></returns>
        public bool Delete<T>(T obj)
        {
            //获取XML序列化属性
            XmlNodeAttribute xmlNode = ReflexHelper.GetCustomdAttribute<XmlNodeAttribute>(typeof(T));
            // Returns false before any load when the type has no usable group name.
            if (xmlNode == null || string.IsNullOrEmpty(xmlNode.ParentNodeName))
            {
                return false;
            }

            XmlDocument xmlDoc = LoadXml(xmlFileFullName);
            // The file is saved only when at least one element was removed.
            if (Delete<T>(xmlDoc, xmlNode, new List<T>() { obj }))
            {
                xmlDoc.Save(xmlFileFullName);
                return true;
            }
            return false;
        }

        private bool Delete<T>(XmlDocument doc, XmlNodeAttribute xmlNode, List<T> lstObjs)
        {
            bool bIsDelete = false;
            // Only direct children of the group element are examined, not deeper descendants.
            XmlNode xmlRoot = doc.SelectSingleNode(topNodeName + "/" + xmlNode.ParentNodeName);
            if (xmlRoot == null)
            {
                return false;
            }
            XmlNodeList xmlNodeList;
            string attribute, objValue, elementValue;
            foreach (T obj in lstObjs)
            {
                bool bIsFound = false;
                xmlNodeList = xmlRoot.ChildNodes;
                if (xmlNodeList != null)
                {
                    attribute = "Id";
                    // Every child is cast to XmlElement, so a non-element child throws
                    // InvalidCastException.
                    foreach (XmlElement element in xmlNodeList)
                    {
                        foreach (System.Xml.XmlAttribute att in element.Attributes)
                        {
                            // The attribute name check ignores case. The value is then read from
                            // the attribute named "Id".
                            if (att.Name.ToUpper().Equals("ID"))
                            {
                                objValue = element.GetAttribute(attribute);
                                // The stored attribute is compared with the object's Id property
                                // rendered as a string.
                                elementValue = ReflexHelper.GetPropertyValue(obj, attribute);
                                if (objValue.Equals(elementValue))
                                {
                                    element.ParentNode.RemoveChild(element);
                                    bIsDelete = true;
                                    bIsFound = true;
                                    // Stopping at the first match is needed because RemoveChild
                                    // changes the live list being enumerated. It also means one
                                    // object removes only one element, and duplicates remain.
                                    break;
                                }
                            }
                        }
                        if (bIsFound)
                        {
                            break;
                        }
                    }
                }
            }
            // True when at least one object matched and was removed.
            return bIsDelete;
        }

        /// <summary>
        /// 从XML文件中删除一个XmlAttributeValue
        /// </summary>
        /// <param name="xmlNodeAttribute">XmlNodeAttributeValue对象</param>
        /// <returns></returns>
        public bool Delete(XmlNodeAttributeValue xmlNodeAttribute)
        {
            // Wraps the single descriptor for the list overload.
            return Delete(new List<XmlNodeAttributeValue>() { xmlNodeAttribute });
        }

        /// <summary>
        /// 从XML文件中删除一个XmlAttributeValue集合
        /// </summary>
        /// <param name="lstXmlNodeattribute">XmlNodeAttributeValue对象集合</param>
        /// <returns></returns>
        public bool Delete(List<XmlNodeAttributeValue> lstXmlNodeattribute)
        {
            XmlDocument xDoc = LoadXml(xmlFileFullName);
            // A file whose root does not carry topNodeName returns false and stays untouched.
            XmlNode xRootNode = xDoc.SelectSingleNode(topNodeName);
            if (xRootNode == null)
            {
                return false;
            }
            XmlNodeList xParentNodeList;
            XmlElement xChildElement;
            foreach (XmlNodeAttributeValue xmlNodeAttribute in lstXmlNodeattribute)
            {
                xParentNodeList = xRootNode.ChildNodes;
                // The first match anywhere in the tree is removed with its subtree. One descriptor
                // removes at most one element.
                xChildElement = GetXmlElement(xParentNodeList, xmlNodeAttribute);
                if (xChildElement != null)
                {
                    xChildElement.ParentNode.RemoveChild(xChildElement);
                }
            }
            // Saved, returning true, even when no descriptor matched.
            xDoc.Save(xmlFileFullName);
            return true;
        }

        /// <summary>
        /// 删除XML文件节点中的属性值
        /// </summary>
        /// <param name="node">
        /// 文件基于"/"的路径如:Node
        /// 或包含属性值路径:Node/@id='comment',这表示删除路径为Node且
        /// 属性id值为comment的节点下所有内容
        /// </param>
        /// <param name="attribute">XML节点属性</param>
        /// <returns>成功返回true.失败返回false</returns>
        public bool Delete(string node, string attribute)
        {
            XmlDocument xmlDoc = LoadXml(xmlFileFullName);
            XmlNode xmlNode = xmlDoc.SelectSingleNode(node);
            // The cast happens before the branch, so the node must be an element even when the
            // whole node is to be removed.
            XmlElement xmlElement = (XmlElement)xmlNode;
            if (attribute.Equals(""))
            {
                xmlNode.ParentNode.RemoveChild(xmlNode);
            }
            else
            {
                // Removing an attribute the element does not have leaves it unchanged.
                xmlElement.RemoveAttribute(attribute);
            }
            xmlDoc.Save(xmlFileFullName);
            return true;
        }

        public bool DeleteXmlAllRows(string strXmlPath)
        {
            DataSet ds = new DataSet();

            // The DataSet infers its tables from the file, and a file with no table makes
            // Tables[0] throw.
            ds.ReadXml(xmlFileFullName);
            if (ds.Tables[0].Rows.Count > 0)
            {
                // Clearing removes every row of the first table but keeps its columns. The file is
                // written either way.
                ds.Tables[0].Rows.Clear();
            }
            ds.WriteXml(xmlFileFullName);
            return true;
        }

        public bool DeleteXmlRowByIndex(string strXmlPath, int iDeleteRow)
        {
            DataSet ds = new DataSet();

            ds.ReadXml(xmlFileFullName);
            if (ds.Tables[0].Rows.Count > 0)
            {
                // iDeleteRow is zero-based, and an index outside the row range throws. The deleted
                // row is left out of what WriteXml writes.
                ds.Tables[0].Rows[iDeleteRow].Delete();
            }

            ds.WriteXml(xmlFileFullName);
            return true;
        }

        public bool DeleteXmlRows(string strXmlPath, string strColumn, string[] ColumnValue)
        {
            DataSet ds = new DataSet();

            ds.ReadXml(xmlFileFullName);
            if (ds.Tables[0].Rows.Count > 0)
            {
                int i, j;
                // The loop order depends on which count is larger, but both orders test every row
                // against every value.
                if (ColumnValue.Length > ds.Tables[0].Rows.Count)
                {
                    for (i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        for (j = 0; j < ColumnValue.Length; j++)
                        {
                            // The stored value is trimmed and compared case-sensitively with each
                            // listed value.
                            if (ds.Tables[0].Rows[i][strColumn].ToString().Trim().Equals(ColumnValue[j]))
                            {
                                ds.Tables[0].Rows[i].Delete();
                            }
                        }
                    }
                }
                else
                {
                    for (j = 0; j < ColumnValue.Length; j++)
                    {
                        for (i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            if (ds.Tables[0].Rows[i][strColumn].ToString().Trim().Equals(ColumnValue[j]))
                            {
                                ds.Tables[0].Rows[i].Delete();
                            }
                        }
                    }
                }

                // The file is written only when the table had rows, yet true is returned in every
                // case that finishes.
                ds.WriteXml(xmlFileFullName);
            }

            return true;

        }
        #endregion

        /// <summary>
        /// Builds a T from an element by copying each attribute into the property of the same name.
        /// </summary>
        private static T XmlElementToObjectNode<T>(XmlElement xmlElement)
            where T : new()
        {
            T tResult;
            // An element without attributes produces default(T) instead of a new instance.
            if (xmlElement.HasAttributes)
            {
                tResult = new T();
                List<PropertyInfo> properties = ReflexHelper.GetCustomProperties<XmlAttribute>(typeof(T));
                foreach (System.Xml.XmlAttribute xmlAttribute in xmlElement.Attributes)
                {
                    //获取对应的属性
                    foreach (PropertyInfo pInfo in properties)
                    {
                        // Names are compared case-sensitively. Attributes with no matching
                        // property are ignored, and properties with no attribute keep the values
                        // set by new T().
                        if (pInfo.Name.Equals(xmlAttribute.Name))
                        {
                            // The attribute's string value is handed to ReflexHelper.SetValue to
                            // assign to the property.
                            ReflexHelper.SetValue(pInfo, tResult, xmlAttribute.Value);
                            break;
                        }
                    }
                }
                return tResult;
            }
            return default(T);
        }

        private XmlElement GetXmlElement<T>(XmlNodeList xmlNodeList, T obj)
            where T : new()
        {
            // The key property is always the one named "Id".
            string uniqueName = "Id";
            string objId = ReflexHelper.GetPropertyValue(obj, uniqueName);
            T tObj=default(T);
            // An object with an empty Id returns null here, so SetValue always appends it as a new
            // element.
            if (!string.IsNullOrEmpty(objId))
            {
                string tId;
                foreach (XmlElement element in xmlNodeList)
                {
                    // Each child element is rebuilt as a T and its Id read back, so matching goes
                    // by the mapped property, not by the raw attribute.
                    tObj = XmlElementToObjectNode<T>(element);
                    tId = ReflexHelper.GetPropertyValue(tObj, uniqueName);
                    if (objId.Equals(tId))
                    {
                        return element;
                    }
                }
            }
            return null;
        }

        private XmlElement GetXmlElement(XmlNodeList xmlNodeList, XmlNodeAttributeValue xmlNodeAttribute)
        {

            // An empty UniqueAttrValue returns null at once, so such a descriptor never matches an
            // existing element.
            if (!string.IsNullOrEmpty(xmlNodeAttribute.UniqueAttrValue))
            {
                XmlElement xmlElement;
                string uniqueAttrValue;
                XmlElement xmlResult;
                // Casting with "as" skips non-element nodes such as text and comments instead of
                // throwing.
                foreach (Object node in xmlNodeList)
                {
                    xmlElement = node as XmlElement;
                    if (xmlElement != null)
                    {

                        // Element names match ignoring case, while the unique value matches
                        // case-sensitively. A missing attribute reads as an empty string.
                        if (xmlElement.Name.ToUpper().Equals(xmlNodeAttribute.NodeName.ToUpper()))
                        {
                            //特定XML节点属于唯一属性值
                            uniqueAttrValue = xmlElement.GetAttribute(xmlNodeAttribute.UniqueAttrName);
                            if (xmlNodeAttribute.UniqueAttrValue.Equals(uniqueAttrValue))
                            {
                                return xmlElement;
                            }
                        }
                        // The search is depth-first, checking each element before its descendants,
                        // so the first match in document order wins.
                        if (xmlElement.HasChildNodes)
                        {
                            xmlResult = GetXmlElement(xmlElement.ChildNodes, xmlNodeAttribute);
                            if (xmlResult != null)
                            {
                                return xmlResult;
                            }
                        }
                    }
                }
            }
            return null;
        }

        private XmlElement GetParentXmlElement(XmlNodeList xmlNodeList, XmlNodeAttributeValue xmlNodeAttribute)
        {

            // Works like GetXmlElement, but matches ParentNodeName and the parent's unique
            // attribute instead.
            if (!string.IsNullOrEmpty(xmlNodeAttribute.UniqueParentAttrValue))
            {
                XmlElement xmlElement;
                string uniqueAttrValue;
                XmlElement xmlResult;
                foreach (Object node in xmlNodeList)
                {
                    xmlElement = node as XmlElement;
                    if (xmlElement != null)
                    {

                        if (xmlElement.Name.ToUpper().Equals(xmlNodeAttribute.ParentNodeName.ToUpper()))
                        {
                            //特定XML节点属于唯一属性值
                            uniqueAttrValue = xmlElement.GetAttribute(xmlNodeAttribute.UniqueParentAttrName);
                            if (xmlNodeAttribute.UniqueParentAttrValue.Equals(uniqueAttrValue))
                            {
                                return xmlElement;
                            }
                        }
                        if (xmlElement.HasChildNodes)
                        {
                            // Recursion lets a matching parent nested at any depth count, not only
                            // a direct child of the root.
                            xmlResult = GetParentXmlElement(xmlElement.ChildNodes, xmlNodeAttribute);
                            if (xmlResult != null)
                            {
                                return xmlResult;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
