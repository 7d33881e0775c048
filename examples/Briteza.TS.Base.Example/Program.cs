/*
 * Prints the settings and windows configured for a flow ID, a flow node ID and a window name,
 * which are passed as the three arguments. Main reads the workflow and Ding settings, then the
 * window's assembly record and created form, then the node window and start window from the task
 * UI configuration. The node lookup's name and param1 feed the last two queries. It returns 0 when
 * every call finishes, or prints the message and returns 1 when one raises ITMException.
 */
using System;
using Briteza.Base.Global;
using Briteza.Base.Object;
using Briteza.Workflow.Configuration;
using Briteza.WorkFlow.Configuration;

namespace Briteza.TS.Base.Example
{
    /// <summary>
    /// 示例程序：用法 Briteza.TS.Base.Example.exe 流程ID 流程节点ID 窗口名称
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Needs at least three arguments; with fewer, indexing _args throws
        /// IndexOutOfRangeException, which the catch below does not handle.
        /// </summary>
        public static int Main(string[] _args)
        {
            try
            {
                // The tests show the page sizes and the check box setting default to 100, 20 and 1
                // when the XML leaves them out.
                Console.WriteLine("SubmitPersonSelectMode: " + WorkFlowCommonCfgHelper.GetSubmitPersonSelectMode());
                Console.WriteLine("CCPersonSelectMode: " + WorkFlowCommonCfgHelper.GetCCPersonSelectMode());
                Console.WriteLine("PDMDeleteFolderWithTaskMode: " + WorkFlowCommonCfgHelper.GetPDMDeleteFolderWithTaskMode());
                Console.WriteLine("PDMDeleteDocumentWithTaskMode: " + WorkFlowCommonCfgHelper.GetPDMDeleteDocumentWithTaskMode());
                Console.WriteLine("TaskBoxFinishPageSize: " + WorkFlowCommonCfgHelper.GetTaskBoxFinishPageSize());
                Console.WriteLine("TaskBoxCCPageSize: " + WorkFlowCommonCfgHelper.GetTaskBoxCCPageSize());
                Console.WriteLine("CheckBoxSubmitToStarterVisible: " + WorkFlowCommonCfgHelper.GetCheckBoxSubmitToStarterVisible());

                SingleDingCfg ding = SingleDingCfg.GetInstance();
                Console.WriteLine("Ding: isOpen={0} addressGetToken={1} appKey={2} appSecret={3} appToken={4} appTokenTime={5} addressRecieveMessage={6} agentID={7} addressGetPerson={8}",
                    ding.GetIsOpen(), ding.GetAddressGetToken(), ding.GetAppKey(), ding.GetAppSecret(), ding.GetAppToken(), ding.GetAppTokenTime(),
                    ding.GetAddressRecieveMessage(), ding.GetAgentID(), ding.GetAddressGetPerson());

                //窗口的程序集配置及创建的窗口
                BritezaObject cfg = SingletonBase<SingleAssemblyCfgMgr>.Instance.GetFormAssemblyCfg(_args[2]);
                if (cfg != null)
                {
                    Console.WriteLine("AssemblyCfg: {0} {1} {2}", cfg.GetPropVal("name"), cfg.GetPropVal("assemblyname"), cfg.GetPropVal("assemblyclass"));
                }
                // GetForm throws ITMException both for an unknown name and for a configured class
                // that is not a Form, as the tests check.
                Console.WriteLine("Form: " + SingletonBase<SingleAssemblyCfgMgr>.Instance.GetForm(_args[2]).GetType().FullName);

                //流程与节点的窗口
                SingleTaskUICfg ui = SingleTaskUICfg.GetInstance();
                string strName, strAssemblyName, strCoClassName, param1, param2, param3;
                // When no node window, flow default or "0" default matches, the tests show false
                // and six empty strings.
                bool bFound = ui.GetFlowNodeUI(_args[0], _args[1], out strName, out strAssemblyName, out strCoClassName, out param1, out param2, out param3);
                Console.WriteLine("FlowNodeUI: {0} {1} {2} {3} {4}", bFound, strName, strAssemblyName, strCoClassName, param1);
                string strStartName, strStartAssemblyName, strStartCoClassName, strStartParam1, strStartParam2, strStartParam3;
                bool bStart = ui.GetJrjflowStartWindow(_args[0], out strStartName, out strStartAssemblyName, out strStartCoClassName, out strStartParam1, out strStartParam2, out strStartParam3);
                Console.WriteLine("StartWindow: {0} {1} {2} {3}", bStart, strStartName, strStartAssemblyName, strStartCoClassName);
                // A report linked to no flow or to several raises ITMException, which ends the run
                // with exit code 1.
                Console.WriteLine("FlowOfReport({0}): {1}", param1, ui.GetBritezaFlowOfReport(param1));
                Console.WriteLine("FlowsOfForm({0}): {1}", strName, string.Join(",", ui.GetBritezaFlowOfReportByAssociateForm(strName)));
                return 0;
            }
            catch (ITMException e)
            {
                Console.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
