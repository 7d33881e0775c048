/*
 * Holds the assembly configuration records fetched from the web service and finds one record by
 * its "name" and "assemblytype" properties. Window records have the type "窗口" and script records
 * have "脚本". GetForm looks up a window record, creates its configured class by reflection from
 * "assemblyname" and "assemblyclass", and returns it as a Form. The list is loaded in the
 * constructor and loaded again on a lookup if it is still null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briteza.Base.Global;
using Briteza.Base.WebServiceMgr;
using Briteza.Base.Object;
using System.Windows.Forms;
using Briteza.Base.DataHandler;

namespace Briteza.Workflow.Configuration
{
    public class SingleAssemblyCfgMgr : SingletonBase<SingleAssemblyCfgMgr>
    {
        /// <summary>
        /// Null means the query has not run or returned null; the lookup path then tries the query
        /// again.
        /// </summary>
        private IList<BritezaObject> m_lstCfg = null;       //动态加载配置文件

        public SingleAssemblyCfgMgr()
        {
            _Init();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void _Init()
        {
            m_lstCfg = WebBaseCommonMgr.AssemblyConfigQuery();
        }


        /// <summary>
        /// 获取form类型的配置项
        /// </summary>
        /// <param name="_strName"></param>
        /// <returns></returns>
        public BritezaObject GetFormAssemblyCfg(string _strName)
        {
            return _GetAssemblyCfg(_strName, "窗口");
        }

        /// <summary>
        /// 获取脚本类型的配置项
        /// </summary>
        /// <param name="_strName"></param>
        /// <returns></returns>
        public BritezaObject GetScriptAssemblyCfg(string _strName)
        {
            return _GetAssemblyCfg(_strName, "脚本");
        }

        /// <summary>
        /// Both comparisons ignore case under the current culture. If records share a name and
        /// type, the first in list order wins. With no match, or an empty or null list, the result
        /// is null.
        /// </summary>
        private BritezaObject _GetAssemblyCfg(string _strName, string _strType)
        {
            if (m_lstCfg == null)
            {
                _Init();
            }
            if (m_lstCfg == null || m_lstCfg.Count == 0)
            {
                return null;
            }

            return m_lstCfg.FirstOrDefault(o => o.GetPropVal("name").Equals(_strName, StringComparison.CurrentCultureIgnoreCase)
                                            && o.GetPropVal("assemblytype").Equals(_strType, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// 获取动态加载的窗口（或用户控件）
        /// </summary>
        /// <param name="_strName"></param>
        /// <returns></returns>
        public Form GetForm(string _strName)
        {
            // Throws ITMException if no window record matches the name.
            BritezaObject config = GetFormAssemblyCfg(_strName);
            if (config == null)
            {
                throw new ITMException(emErrorCodeLevel.Exception, string.Format("未找到配置名称为[{0}]的窗口配置！", _strName));
            }
            string strAssemblyName = config.GetPropVal("assemblyname");
            string strAssemblyClass = config.GetPropVal("assemblyclass");
            // The "as" cast gives null when the created object is not a Form, and the next check
            // turns that into an ITMException.
            Form form = ReflectHelper.CreateCoClass(strAssemblyName, strAssemblyClass) as Form;
            if (form == null)
            {
                throw new ITMException(emErrorCodeLevel.定制, string.Format("配置名称为[{0}]的窗口配置数据异常，无法创建窗口！", _strName));
            }
            return form;
        }
    }
}
