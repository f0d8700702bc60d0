/*
 * Looks up message texts by numeric code or by name from an XML file embedded in the assembly. The
 * file is parsed once, on the first lookup, into a list that both GetMessage overloads search. The
 * result is the Chinese text when the ResourceService language is "zh" and the English text
 * otherwise.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace IsFitDomain.SysMsg
{
    public static class SysMessage
    {
        /// <summary>
        /// 消息记录集合
        /// </summary>
        private static List<Message> _lstMessages = null;
        private static List<Message> lstMessages
        {
            get 
            {
                if (_lstMessages == null)
                {
                    // The list is built on first access and reused for every later lookup.
                    _lstMessages = LoadXmlMessage();
                }
                return _lstMessages; 
            }
        }

        /// <summary>
        /// 从xml文件读取出消息记录存入List集合
        /// </summary>
        /// <returns></returns>
        private static List<Message> LoadXmlMessage()
        {
            List<Message> lstRes = new List<Message>();
            Assembly assm = Assembly.GetExecutingAssembly();
            string path = "IsFitDomain.SysMsg.Xml.MessageSource.xml";
            using (Stream stm = assm.GetManifestResourceStream(path))
            {
                using (XmlTextReader xr = new XmlTextReader(stm))
                {
                    // With no resolver set, external resources that the file refers to are not
                    // fetched.
                    xr.XmlResolver = null;
                    while (xr.Read())
                    {
                        // Element names are matched without regard to case. A missing Code
                        // attribute converts to 0, and a non-numeric one makes Convert.ToInt32
                        // throw.
                        if (xr.Name.ToUpper() == "MESSAGE")
                        {
                            lstRes.Add(new Message()
                            {
                                Name = xr.GetAttribute("Name"),
                                Code = System.Convert.ToInt32(xr.GetAttribute("Code")),
                                Info = xr.GetAttribute("Info"),
                                EnInfo = xr.GetAttribute("EnInfo"),
                            });
                        }
                    }
                }
            }
            return lstRes;
        }

        /// <summary>
        /// 根据消息编号获取消息
        /// </summary>
        /// <param name="code">消息代码</param>
        /// <returns>消息类</returns>
        public static string GetMessage(int code)
        {
            // Find returns the first entry in file order, so a duplicated code resolves to its
            // earliest message. No match yields an empty string, not null.
            Message msg = lstMessages.Find(msgSource => msgSource.Code == code);
            if (msg != null)
            {
                if (ICSharpCode.Core.ResourceService.Language == "zh")
                    return msg.Info;
                else
                    return msg.EnInfo;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 根据消息名称获取消息
        /// </summary>
        /// <param name="name">消息名称</param>
        /// <returns>消息类</returns>
        public static string GetMessage(string name)
        {
            // Names are compared with ==, so the match is case-sensitive.
            Message msg = lstMessages.Find(msgSource => msgSource.Name == name);
            if (msg != null)
            {
                if (ICSharpCode.Core.ResourceService.Language == "zh")
                    return msg.Info;
                else
                    return msg.EnInfo;
            }
            else
            {
                return "";
            }
        }
    }
}
