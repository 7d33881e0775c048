/*
 * Reads workflow options from WorkFlowCommonCfg.xml in the application's default path. Each getter
 * parses the file from disk again, takes a named child of the "WorkFlow" root and returns its
 * "mode" or "size" attribute. The three int getters return fixed defaults (100, 20 and 1) when
 * their element is missing. The string getters have no default and return null when the element
 * lacks a "mode" attribute.
 */
using System.Xml;
using Briteza.Base.Configuration;
using System.IO;

namespace Briteza.Workflow.Configuration
{
    public class WorkFlowCommonCfgHelper
    {
        /// <summary>
        /// Nothing is cached, so every getter sees the file as it is on disk at that moment;
        /// XmlDocument.Load throws if the file is missing or not well-formed XML.
        /// </summary>
        public static XmlDocument GetWorkFlowCommonCfg()
        {
            string path = Path.Combine(SinglePathMgr.GetInstance().GetDefaultPath_App(), "WorkFlowCommonCfg.xml");

            XmlDocument doc = new XmlDocument();
            doc.Load(path);

            return doc;
        }

        /// <summary>
        /// A missing "WorkFlow" root or element makes SelectSingleNode return null, and the next
        /// member access throws NullReferenceException.
        /// </summary>
        public static string GetSubmitPersonSelectMode()
        {
            XmlNode root = GetWorkFlowCommonCfg().SelectSingleNode("WorkFlow");
            XmlNode node = root.SelectSingleNode("SubmitPersonSelectMode");

            string mode = null;
            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.Name == "mode")
                {
                    mode = attr.Value;
                }
            }

            return mode;
        }

        public static string GetCCPersonSelectMode()
        {
            XmlNode root = GetWorkFlowCommonCfg().SelectSingleNode("WorkFlow");
            XmlNode node = root.SelectSingleNode("CCPersonSelectMode");

            string mode = null;
            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.Name == "mode")
                {
                    mode = attr.Value;
                }
            }

            return mode;
        }

        /// <summary>
        /// Same pattern as the other mode getters, returning the raw attribute text with no
        /// default.
        /// </summary>
        public static string GetPDMDeleteFolderWithTaskMode()
        {
            XmlNode root = GetWorkFlowCommonCfg().SelectSingleNode("WorkFlow");
            XmlNode node = root.SelectSingleNode("PDMDeleteFolderWithTaskMode");

            string mode = null;
            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.Name == "mode")
                {
                    mode = attr.Value;
                }
            }
            return mode;
        }

        /// <summary>
        /// Same pattern, reading the PDMDeleteDocumentWithTaskMode element.
        /// </summary>
        public static string GetPDMDeleteDocumentWithTaskMode()
        {
            XmlNode root = GetWorkFlowCommonCfg().SelectSingleNode("WorkFlow");
            XmlNode node = root.SelectSingleNode("PDMDeleteDocumentWithTaskMode");

            string mode = null;
            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.Name == "mode")
                {
                    mode = attr.Value;
                }
            }
            return mode;
        }

        /// <summary>
        /// Example: &lt;TaskBoxFinishPageSize size="50"/&gt; gives 50 and a missing element gives
        /// 100. An element without "size" passes null to int.Parse, which throws
        /// ArgumentNullException, and non-numeric text throws FormatException.
        /// </summary>
        public static int GetTaskBoxFinishPageSize()
        {
            XmlNode root = GetWorkFlowCommonCfg().SelectSingleNode("WorkFlow");
            XmlNode node = root.SelectSingleNode("TaskBoxFinishPageSize");

            if (node == null)
            {
                return 100;
            }

            string size = null;
            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.Name == "size")
                {
                    size = attr.Value;
                }
            }

            return int.Parse(size);
        }

        /// <summary>
        /// Same parsing as the finish page size, with a default of 20 when the element is missing.
        /// </summary>
        public static int GetTaskBoxCCPageSize()
        {
            XmlNode root = GetWorkFlowCommonCfg().SelectSingleNode("WorkFlow");
            XmlNode node = root.SelectSingleNode("TaskBoxCCPageSize");

            if (node == null)
            {
                return 20;
            }

            string size = null;
            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.Name == "size")
                {
                    size = attr.Value;
                }
            }

            return int.Parse(size);
        }

        /// <summary>
        /// Parses "mode" as an integer, giving 1 when the element is missing; a missing attribute
        /// or non-numeric text makes int.Parse throw.
        /// </summary>
        public static int GetCheckBoxSubmitToStarterVisible()
        {
            XmlNode root = GetWorkFlowCommonCfg().SelectSingleNode("WorkFlow");
            XmlNode node = root.SelectSingleNode("CheckBoxSubmitToStarterVisible");

            if (node == null)
            {
                return 1;
            }

            string mode = null;
            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.Name == "mode")
                {
                    mode = attr.Value;
                }
            }

            return int.Parse(mode);
        }
    }
}
