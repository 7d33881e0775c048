// 替身：代替厂商基础框架 Briteza.Base 的对象与对象图，只含本库调用的成员。
using System;
using System.Collections.Generic;

namespace Briteza.Base.Object
{
    /// <summary>
    /// 服务器对象（替身）：属性名不区分大小写
    /// </summary>
    public class BritezaObject
    {
        private Dictionary<string, string> m_dicProp;

        public BritezaObject(IDictionary<string, string> _dicProp)
        {
            m_dicProp = new Dictionary<string, string>(_dicProp, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 属性值文本，无此属性时为空串
        /// </summary>
        public string GetPropVal(string _strName)
        {
            string value;
            return m_dicProp.TryGetValue(_strName, out value) && value != null ? value : "";
        }
    }

    /// <summary>
    /// 对象图（替身）
    /// </summary>
    public class BritezaGraph
    {
        public List<BritezaGraphNode> roots = new List<BritezaGraphNode>();
    }

    /// <summary>
    /// 对象图节点（替身）：entity为对象，relation为连到它的关系
    /// </summary>
    public class BritezaGraphNode
    {
        public BritezaObject entity;
        public BritezaObject relation;
        public List<BritezaGraphNode> children = new List<BritezaGraphNode>();
    }
}
