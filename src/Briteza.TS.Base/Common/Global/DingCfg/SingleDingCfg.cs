/*
 * Loads the DingTalk settings file DingCfg.xml from the application's default path and keeps it as
 * one XmlDocument in a single, lazily created instance. Each getter returns the "value" attribute
 * of a named child element under the "ding" root. Each setter changes that attribute only in
 * memory. SaveSetting writes the whole document back to the same path, and InitData reloads it
 * from disk.
 */
using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using Briteza.Base.Configuration;
using Briteza.Base.Global;

namespace Briteza.WorkFlow.Configuration
{
    /// <summary>
    /// 钉钉配置文件读取
    /// </summary>
    public class SingleDingCfg
    {
        /// <summary>
        /// Created on the first GetInstance call and kept for the life of the process, so every
        /// caller shares one in-memory document.
        /// </summary>
        private static SingleDingCfg m_instance;
        /// <summary>
        /// The document every getter and setter works on; InitData replaces it each time it runs.
        /// </summary>
        private XmlDocument m_doc;

        /// <summary>
        /// The first call builds the instance, and building it loads the file, so a missing file
        /// makes this call throw.
        /// </summary>
        public static SingleDingCfg GetInstance()
        {
            if (m_instance == null)
                m_instance = new SingleDingCfg();
            return m_instance;
        }

        private SingleDingCfg()
        {
            InitData();
        }

        /// <summary>
        /// Public, so callers can reload from disk, which discards any setter changes not yet
        /// written by SaveSetting.
        /// </summary>
        public void InitData()
        {
            string path = GetXml();
            // A missing file raises a plain Exception with the full path appended to the message.
            if(File.Exists(path) == false)
                throw new Exception("打印配置文件丢失!详细:"+path);

            m_doc = new XmlDocument();
            m_doc.Load(path);
        }

        /// <summary>
        /// The path is recomputed on each call, so loading and saving use the same file as long as
        /// the application default path does not change.
        /// </summary>
        private string GetXml()
        {
            return Path.Combine(SinglePathMgr.GetInstance().GetDefaultPath_App(), "DingCfg.xml");
        }

        /// <summary>
        /// Takes the child element named _param directly under "ding" and returns its "value"
        /// attribute, e.g. &lt;appKey value="k1"/&gt; gives "k1". Returns null when the element has
        /// no such attribute; a missing "ding" root or child makes SelectSingleNode return null, so
        /// the next member access throws NullReferenceException.
        /// </summary>
        private string GetValue(string _param)
        {
            XmlNode node = m_doc.SelectSingleNode("ding").SelectSingleNode(_param);
            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.Name == "value")
                    return attr.Value;
            }
            return null;
        }

        /// <summary>
        /// 是否开启钉钉接口请求
        /// </summary>
        public string GetIsOpen()
        {
            // Returns the raw attribute text; the caller decides how to read it as on or off.
            return GetValue("isOpen");
        }

        public string GetAddressGetToken()
        {
            return GetValue("addressGetToken");
        }

        public string GetAppKey()
        {
            return GetValue("appKey");
        }

        public string GetAppSecret()
        {
            return GetValue("appSecret");
        }

        public string GetAppToken()
        {
            return GetValue("appToken");
        }

        public string GetAppTokenTime()
        {
            return GetValue("appTokenTime");
        }

        public string GetAddressRecieveMessage()
        {
            return GetValue("addressRecieveMessage");
        }

        public string GetAgentID()
        {
            return GetValue("agentID");
        }

        public string GetAddressGetPerson()
        {
            return GetValue("addressGetPerson");
        }

        /// <summary>
        /// Overwrites an existing "value" attribute only; if the element has none, nothing changes
        /// and no error is raised. Changes stay in memory until SaveSetting.
        /// </summary>
        private void SetValue(string _param, string _newValue)
        {
            XmlNode node = m_doc.SelectSingleNode("ding").SelectSingleNode(_param);
            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.Name == "value")
                {
                    attr.Value = _newValue;
                    return;
                }
            }
        }

        public void SetIsOpen(string _newValue)
        {
            SetValue("isOpen", _newValue);
        }

        public void SetAddressGetToken(string _newValue)
        {
            SetValue("addressGetToken", _newValue);
        }

        public void SetAppKey(string _newValue)
        {
            SetValue("appKey", _newValue);
        }

        public void SetAppSecret(string _newValue)
        {
            SetValue("appSecret", _newValue);
        }

        public void SetAppToken(string _newValue)
        {
            SetValue("appToken", _newValue);
        }

        public void SetAppTokenTime(string _newValue)
        {
            SetValue("appTokenTime", _newValue);
        }

        public void SetAddressRecieveMessage(string _newValue)
        {
            SetValue("addressRecieveMessage", _newValue);
        }

        public void SetAgentID(string _newValue)
        {
            SetValue("agentID", _newValue);
        }

        public void SetAddressGetPerson(string _newValue)
        {
            SetValue("addressGetPerson", _newValue);
        }

        /// <summary>
        /// Writes the whole in-memory document over the file, including every pending setter
        /// change.
        /// </summary>
        public void SaveSetting()
        {
            m_doc.Save(GetXml());
        }
    }
}
