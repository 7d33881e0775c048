// 替身：代替厂商基础框架 Briteza.Base 的查询管理，数据来自服务器替身 BritezaServer.json。
using System.Collections.Generic;
using System.Linq;
using Briteza.Base.Object;
using Briteza.Base.WebService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Briteza.Base.WebServiceMgr
{
    /// <summary>
    /// 对象查询（替身）
    /// </summary>
    public class WebQueryMgr
    {
        public WebQueryMgr(object _owner)
        {
        }

        /// <summary>
        /// 某类的全部对象
        /// </summary>
        public IList<T> QueryObject<T>(string _strClass, object _condition, object _order) where T : BritezaObject
        {
            JArray records = AppInvoke.Records(_strClass) ?? new JArray();
            return records.Select(o => (T)new BritezaObject(o.ToObject<Dictionary<string, string>>())).ToList();
        }

        /// <summary>
        /// 每个给定对象一个根节点，子节点为按关系类连到它的对象（关系的leftid为父对象id，rightclass与rightid指向子对象）
        /// </summary>
        public BritezaGraph QueryObjectsGraph(object _owner, IList<BritezaObject> _lstRoots, string[] _arrRelationClass, object _condition, bool _bFlag)
        {
            BritezaGraph graph = new BritezaGraph();
            foreach (BritezaObject root in _lstRoots)
            {
                BritezaGraphNode node = new BritezaGraphNode();
                node.entity = root;
                foreach (string strRelationClass in _arrRelationClass)
                {
                    foreach (BritezaObject relation in QueryObject<BritezaObject>(strRelationClass, null, null))
                    {
                        if (relation.GetPropVal("leftid") != root.GetPropVal("id"))
                        {
                            continue;
                        }
                        foreach (BritezaObject child in QueryObject<BritezaObject>(relation.GetPropVal("rightclass"), null, null))
                        {
                            if (child.GetPropVal("id") == relation.GetPropVal("rightid"))
                            {
                                BritezaGraphNode childNode = new BritezaGraphNode();
                                childNode.entity = child;
                                childNode.relation = relation;
                                node.children.Add(childNode);
                            }
                        }
                    }
                }
                graph.roots.Add(node);
            }
            return graph;
        }
    }

    /// <summary>
    /// 通用查询（替身）
    /// </summary>
    public class WebBaseCommonMgr
    {
        /// <summary>
        /// 程序集配置（类SysBritezaLoadAssemblyCfg：name、assemblytype、assemblyname、assemblyclass）
        /// </summary>
        public static IList<BritezaObject> AssemblyConfigQuery()
        {
            return new WebQueryMgr(null).QueryObject<BritezaObject>("SysBritezaLoadAssemblyCfg", null, null);
        }
    }

    /// <summary>
    /// 服务参数（替身）
    /// </summary>
    public class WebParamCreator
    {
        private object m_param;

        public WebParamCreator(object _param)
        {
            m_param = _param;
        }

        /// <summary>
        /// 参数的JSON对象
        /// </summary>
        public string ToJson(bool _bFlag)
        {
            return JsonConvert.SerializeObject(m_param ?? new object());
        }
    }
}

