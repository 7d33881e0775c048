/*
 * Caches the windows that workflow tasks open, in two lazily built dictionaries. The node
 * dictionary is filled from the SysBritezaFlowNode objects and their related
 * SysBritezaNodeLoadAssemblyCfg records, keyed by node id. The GetBritezaFlowNodeDefaultLoad call
 * then adds default entries keyed by flow id. The flow dictionary holds start windows from the
 * GetBritezaFlowStartWindow call, keyed by flow id. Each lookup builds its dictionary on first
 * use, and ReloadData clears and rebuilds both. GetFlowNodeUI tries the node id, then the flow id,
 * then the key "0". The two reverse lookups scan the node dictionary for matching flow ids.
 */
using System;
using System.Collections.Generic;
using Briteza.Base.WebServiceMgr;
using Briteza.Base.Object;
using Briteza.Base.Global;
using Briteza.Base.WebService;
using Briteza.Base.DataHandler;

namespace Briteza.Workflow.Configuration
{
    public class SingleTaskUICfg
    {
        /// <summary>
        /// Plain holder for one window entry. Every field starts as "", and entries built from the
        /// graph never set strJrjflowNodeid, so it stays "".
        /// </summary>
        public class JrjflowWindow
        {
            public string strLoadName = "";
            public string strJrjflowid = "";
            public string strJrjflowNodeid = "";
            public string strAssemblyName = "";
            public string strAssemblyClass = "";
            public string param1 = "";
            public string param2 = "";
            public string param3 = "";
        }

        /// <summary>
        /// Created on the first GetInstance call. Nothing is loaded until a lookup or ReloadData
        /// needs data.
        /// </summary>
        private static SingleTaskUICfg m_instance;

        /// <summary>
        /// 下达节点打开的配置窗口集合(字典Key为流程节点)
        /// </summary>
        private Dictionary<string, JrjflowWindow> m_dicNodeCfg = null;
        /// <summary>
        /// 下达流程打开的关联对象配置窗口集合(字典Key为流程ID)
        /// </summary>
        private Dictionary<string, JrjflowWindow> m_dictFlowCfg = null;

        public static SingleTaskUICfg GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new SingleTaskUICfg();
            }
            return m_instance;
        }

        private SingleTaskUICfg()
        {

        }

        /// <summary>
        /// 重新加载
        /// </summary>
        public void ReloadData()
        {
            // Setting both fields to null makes the default argument 0 rebuild both dictionaries,
            // not just the empty ones.
            m_dicNodeCfg = null;
            m_dictFlowCfg = null;
            this.InitFlowNodeLoadData();
        }

        /// <summary>
        /// 初始化流程节点集合
        /// </summary>
        public void InitFlowNodeLoadData(int _nNodeOrFlow = 0)
        {
            //加载流程节点页面
            if (_nNodeOrFlow != 2)
            {
                // _nNodeOrFlow 0 loads both dictionaries, 1 only the node one and 2 only the flow
                // one. Each one is built only while it is null, so repeated calls do not query
                // again.
                if (m_dicNodeCfg == null)
                {
                    // Assigned before the remote calls. If one of them throws, the partly filled
                    // dictionary stays in place and later lookups do not rebuild it until
                    // ReloadData.
                    m_dicNodeCfg = new Dictionary<string, JrjflowWindow>();

                    WebQueryMgr qmgr = new WebQueryMgr(null);
                    IList<BritezaObject> lstNodes = qmgr.QueryObject<BritezaObject>("SysBritezaFlowNode", null, null);

                    if (lstNodes != null && lstNodes.Count > 0)
                    {
                        // Fetches each node's related load records as a graph. Only the first
                        // child of each root is used, and roots with no children get no entry.
                        BritezaGraph jg = qmgr.QueryObjectsGraph(null, lstNodes, new string[] { "SysBritezaNodeLoadAssemblyCfg" }, null, false);
                        foreach (BritezaGraphNode jgn in jg.roots)
                        {
                            if (jgn.children.Count > 0)
                            {
                                BritezaGraphNode childJgn = jgn.children[0];
                                JrjflowWindow jfw = new JrjflowWindow();
                                jfw.strJrjflowid = jgn.entity.GetPropVal("jrjflowid");
                                jfw.strAssemblyName = childJgn.entity.GetPropVal("AssemblyName");
                                jfw.strAssemblyClass = childJgn.entity.GetPropVal("AssemblyClass");
                                jfw.strLoadName = childJgn.entity.GetPropVal("name");
                                // The three parameters come from the relation record linking node
                                // and config, not from the config entity itself.
                                jfw.param1 = childJgn.relation.GetPropVal("param1");
                                jfw.param2 = childJgn.relation.GetPropVal("param2");
                                jfw.param3 = childJgn.relation.GetPropVal("param3");

                                // Keyed by node id; a later root with the same id replaces the
                                // earlier entry.
                                m_dicNodeCfg[jgn.entity.GetPropVal("jrjflownodeid")] = jfw;
                            }
                        }
                    }

                    WebParamCreator pc = new WebParamCreator(null);
                    string strJson = pc.ToJson(false);
                    // Default windows per flow, keyed by flow id, which GetFlowNodeUI falls back
                    // to. They are written after the graph entries, so on a key clash the default
                    // replaces the node entry.
                    IList<JrjflowWindow> lstConfigData = SingletonBase<AppInvoke>.Instance.Raw_POST<IList<JrjflowWindow>>("/WorkFlow", "GetBritezaFlowNodeDefaultLoad", strJson, false);
                    if (lstConfigData != null && lstConfigData.Count > 0)
                    {
                        foreach (JrjflowWindow jfw in lstConfigData)
                        {
                            m_dicNodeCfg[jfw.strJrjflowid] = jfw;
                        }
                    }
                }
            }

            //加载流程级缺省页面
            if (_nNodeOrFlow != 1)
            {
                if (m_dictFlowCfg == null)
                {
                    m_dictFlowCfg = new Dictionary<string, JrjflowWindow>();

                    WebParamCreator pc = new WebParamCreator(null);
                    string strJson = pc.ToJson(false);
                    // The windows shown when a flow is issued; GetJrjflowStartWindow reads them.
                    IList<JrjflowWindow> lstConfigData = SingletonBase<AppInvoke>.Instance.Raw_POST<IList<JrjflowWindow>>("/WorkFlow", "GetBritezaFlowStartWindow", strJson, false);
                    if (lstConfigData != null && lstConfigData.Count > 0)
                    {
                        foreach (JrjflowWindow jfw in lstConfigData)
                        {
                            m_dictFlowCfg[jfw.strJrjflowid] = jfw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取流程节点窗体配置
        /// </summary>
        /// <param name="_strFlowid">流程ID</param>
        /// <param name="_strFlowNodeid">流程节点ID</param>
        /// <param name="_strName">窗体名称</param>
        /// <param name="_strAssemblyName">文件名</param>
        /// <param name="_strCoClassName">命名空间+备案类名</param>
        /// <param name="_param1"></param>
        /// <param name="_param2"></param>
        /// <param name="_param3"></param>
        /// <returns></returns>
        public bool GetFlowNodeUI(string _strFlowid, string _strFlowNodeid, out string _strName, out string _strAssemblyName, out string _strCoClassName,
            out string _param1, out string _param2, out string _param3)
        {
            // Passes 1 so only the node dictionary is built here.
            if (m_dicNodeCfg == null)
            {
                InitFlowNodeLoadData(1);
            }

            // Resolution order, e.g. node "N5" in flow "F2": use key "N5" if present, else "F2",
            // else the catch-all "0", else every output is "" and the result is false. A null id
            // makes ContainsKey throw ArgumentNullException.
            if (m_dicNodeCfg.ContainsKey(_strFlowNodeid))
            {
                JrjflowWindow jfw = m_dicNodeCfg[_strFlowNodeid];

                _strName = jfw.strLoadName;
                _strAssemblyName = jfw.strAssemblyName;
                _strCoClassName = jfw.strAssemblyClass;
                _param1 = jfw.param1;
                _param2 = jfw.param2;
                _param3 = jfw.param3;

                return true;
            }
            else if (m_dicNodeCfg.ContainsKey(_strFlowid))
            {
                JrjflowWindow jfw = m_dicNodeCfg[_strFlowid];
                _strName = jfw.strLoadName;
                _strAssemblyName = jfw.strAssemblyName;
                _strCoClassName = jfw.strAssemblyClass;
                _param1 = jfw.param1;
                _param2 = jfw.param2;
                _param3 = jfw.param3;
                return true;
            }
            else if (m_dicNodeCfg.ContainsKey("0"))
            {
                JrjflowWindow jfw = m_dicNodeCfg["0"];
                _strName = jfw.strLoadName;
                _strAssemblyName = jfw.strAssemblyName;
                _strCoClassName = jfw.strAssemblyClass;
                _param1 = jfw.param1;
                _param2 = jfw.param2;
                _param3 = jfw.param3;
                return true;
            }
            else
            {
                // On a miss the outputs are empty strings, not null, so callers can use them
                // without a null check.
                _strName = "";
                _strAssemblyName = "";
                _strCoClassName = "";
                _param1 = "";
                _param2 = "";
                _param3 = "";
                return false;
            }
        }

        /// <summary>
        /// 获取下达任务时候的默认窗口
        /// </summary>
        /// <param name="_strflowid"></param>
        /// <param name="_strName"></param>
        /// <param name="_strAssemblyName"></param>
        /// <param name="_strCoClassName"></param>
        /// <param name="_param1"></param>
        /// <param name="_param2"></param>
        /// <param name="_param3"></param>
        /// <returns></returns>
        public bool GetJrjflowStartWindow(string _strflowid, out string _strName, out string _strAssemblyName, out string _strCoClassName,
           out string _param1, out string _param2, out string _param3)
        {
            // Passes 2 so only the flow dictionary is built here.
            if (m_dictFlowCfg == null)
            {
                InitFlowNodeLoadData(2);
            }

            if (m_dictFlowCfg.ContainsKey(_strflowid))
            {
                JrjflowWindow jfw = m_dictFlowCfg[_strflowid];

                // The name is fixed, whatever strLoadName the entry holds.
                _strName = "关联对象";
                _strAssemblyName = jfw.strAssemblyName;
                _strCoClassName = jfw.strAssemblyClass;
                _param1 = jfw.param1;
                _param2 = jfw.param2;
                _param3 = jfw.param3;

                return true;
            }
            else
            {
                _strName = "";
                _strAssemblyName = "";
                _strCoClassName = "";
                _param1 = "";
                _param2 = "";
                _param3 = "";

                return false;
            }
        }

        /// <summary>
        /// 获取报表模板对应的流程ID
        /// </summary>
        /// <param name="_strReportTemplate">报表模板</param>        
        public string GetBritezaFlowOfReport(string _strReportTemplate)
        {
            // The default argument also builds the flow dictionary if it is still null.
            if (m_dicNodeCfg == null)
            {
                InitFlowNodeLoadData();
            }
            List<string> lstID = new List<string>();
            foreach (KeyValuePair<string, JrjflowWindow> kvp in m_dicNodeCfg)
            {
                // Only param1 is trimmed, and the match is exact and case-sensitive. Matches are
                // counted per entry, so a node entry and a default entry of the same flow can both
                // match and count as two.
                string strParam1 = kvp.Value.param1.Trim();
                if (strParam1.Equals(_strReportTemplate))
                {
                    lstID.Add(kvp.Value.strJrjflowid);
                }
            }
            // Exactly one match is required. None and several each raise their own ITMException.
            if (lstID.Count == 0)
            {
                throw new ITMException(emErrorCodeLevel.Exception, "未找到指定表单的流程");
            }
            if (lstID.Count > 1)
            {
                throw new ITMException(emErrorCodeLevel.Exception, "存在多个指定表单的流程，请勿重复配置");
            }
            return lstID[0];
        }

        /// <summary>
        /// 通过关联窗口获取对应的流程ID
        /// </summary>
        /// <param name="_strFormName">关联窗口</param>
        /// <returns></returns>
        public IList<string> GetBritezaFlowOfReportByAssociateForm(string _strFormName)
        {
            if (m_dicNodeCfg == null)
            {
                InitFlowNodeLoadData();
            }
            List<string> lsBritezaFlowIds = new List<string>();
            foreach (KeyValuePair<string, JrjflowWindow> kvp in m_dicNodeCfg)
            {
                // Compares the load name ignoring case under the current culture. Every matching
                // entry adds its flow id, so the list can hold the same id more than once. It
                // throws when nothing matches.
                if (kvp.Value.strLoadName.Equals(_strFormName, StringComparison.CurrentCultureIgnoreCase))
                {
                    lsBritezaFlowIds.Add(kvp.Value.strJrjflowid);
                }
            }
            if (lsBritezaFlowIds.Count == 0)
            {
                throw new ITMException(emErrorCodeLevel.Exception, "未找到指定表单的流程");
            }
            return lsBritezaFlowIds;
        }
    }
}
