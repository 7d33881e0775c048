using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Briteza.Base.Configuration;
using Briteza.Base.Global;
using Briteza.Workflow.Configuration;
using Briteza.WorkFlow.Configuration;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Briteza.TS.Base.Tests
{
    /// <summary>
    /// 各项工作的测试：每个测试把所需文件写入应用目录
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// 服务器替身的数据：两个节点窗口、流程缺省窗口、"0"缺省窗口、开始窗口、程序集配置
        /// </summary>
        private const string Server = "{'SysBritezaFlowNode':[{'id':'1','jrjflownodeid':'N1','jrjflowid':'F1'},{'id':'2','jrjflownodeid':'N2','jrjflowid':'F2'}],"
            + "'SysBritezaNodeLoadAssemblyCfg':[{'leftid':'1','rightclass':'SysBritezaLoadAssemblyCfg','rightid':'A1','param1':'R1'},{'leftid':'2','rightclass':'SysBritezaLoadAssemblyCfg','rightid':'A1','param1':'R2'}],"
            + "'SysBritezaLoadAssemblyCfg':[{'id':'A1','name':'FormA','assemblytype':'窗口','assemblyname':'FORMS','assemblyclass':'System.Windows.Forms.Form'},"
            + "{'id':'A2','name':'Btn','assemblytype':'窗口','assemblyname':'FORMS','assemblyclass':'System.Windows.Forms.Button'},{'id':'A3','name':'FormA','assemblytype':'脚本','assemblyname':'s.dll','assemblyclass':'S'}],"
            + "'/WorkFlow/GetBritezaFlowNodeDefaultLoad':[{'strJrjflowid':'F3','strLoadName':'FormD','param1':'R3'},{'strJrjflowid':'0','strLoadName':'Form0','param1':'R3'}],"
            + "'/WorkFlow/GetBritezaFlowStartWindow':[{'strJrjflowid':'F1','strAssemblyName':'s.dll','strAssemblyClass':'W'}]}";

        /// <summary>
        /// Order matters: it names both the XML elements written and the getters compared, so value
        /// i is the prefix plus DingNames[i], e.g. "aisOpen".
        /// </summary>
        private static readonly string[] DingNames = { "isOpen", "addressGetToken", "appKey", "appSecret", "appToken", "appTokenTime", "addressRecieveMessage", "agentID", "addressGetPerson" };

        public JobTests()
        {
            WriteServer(Server);
        }

        /// <summary>
        /// Returns the full path so a test can delete the file or look for the path in a message.
        /// </summary>
        private static string WriteApp(string _strFile, string _strText)
        {
            string path = Path.Combine(SinglePathMgr.GetInstance().GetDefaultPath_App(), _strFile);
            File.WriteAllText(path, _strText);
            return path;
        }

        private static void WriteServer(string _strJson)
        {
            // The records name the assembly FORMS; putting in the full name of the assembly that
            // holds Form lets the configured form class be loaded by assembly name.
            WriteApp("BritezaServer.json", _strJson.Replace("FORMS", typeof(Form).Assembly.FullName));
            // Reloads so the task UI lookups use the records just written.
            SingleTaskUICfg.GetInstance().ReloadData();
        }

        private static string[] FlowNodeUI(string _strFlowid, string _strFlowNodeid, bool _bFound)
        {
            // Outputs come back in order: name, assembly name, class name, param1, param2, param3.
            string[] outs = new string[6];
            Assert.Equal(_bFound, SingleTaskUICfg.GetInstance().GetFlowNodeUI(_strFlowid, _strFlowNodeid, out outs[0], out outs[1], out outs[2], out outs[3], out outs[4], out outs[5]));
            return outs;
        }

        private static void AssertDing(string _strPrefix)
        {
            SingleDingCfg cfg = SingleDingCfg.GetInstance();
            string[] values = { cfg.GetIsOpen(), cfg.GetAddressGetToken(), cfg.GetAppKey(), cfg.GetAppSecret(), cfg.GetAppToken(), cfg.GetAppTokenTime(), cfg.GetAddressRecieveMessage(), cfg.GetAgentID(), cfg.GetAddressGetPerson() };
            Assert.Equal(DingNames.Select(n => _strPrefix + n), values);
        }

        [Fact]
        public void WorkFlowCommonSettingsAndTheirDefaults()
        {
            // Only the four modes are written, so the page sizes and the check box fall back to
            // 100, 20 and 1.
            string modes = "<SubmitPersonSelectMode mode='1'/><CCPersonSelectMode mode='2'/><PDMDeleteFolderWithTaskMode mode='3'/><PDMDeleteDocumentWithTaskMode mode='4'/>";
            WriteApp("WorkFlowCommonCfg.xml", "<WorkFlow>" + modes + "</WorkFlow>");
            Assert.Equal(new[] { "1", "2", "3", "4" }, new[] { WorkFlowCommonCfgHelper.GetSubmitPersonSelectMode(), WorkFlowCommonCfgHelper.GetCCPersonSelectMode(),
                WorkFlowCommonCfgHelper.GetPDMDeleteFolderWithTaskMode(), WorkFlowCommonCfgHelper.GetPDMDeleteDocumentWithTaskMode() });
            Assert.Equal(new[] { 100, 20, 1 }, new[] { WorkFlowCommonCfgHelper.GetTaskBoxFinishPageSize(), WorkFlowCommonCfgHelper.GetTaskBoxCCPageSize(), WorkFlowCommonCfgHelper.GetCheckBoxSubmitToStarterVisible() });

            // No reload comes between the two writes, so the next check expects the helpers to
            // read the rewritten file.
            WriteApp("WorkFlowCommonCfg.xml", "<WorkFlow>" + modes + "<TaskBoxFinishPageSize size='7'/><TaskBoxCCPageSize size='8'/><CheckBoxSubmitToStarterVisible mode='0'/></WorkFlow>");
            Assert.Equal(new[] { 7, 8, 0 }, new[] { WorkFlowCommonCfgHelper.GetTaskBoxFinishPageSize(), WorkFlowCommonCfgHelper.GetTaskBoxCCPageSize(), WorkFlowCommonCfgHelper.GetCheckBoxSubmitToStarterVisible() });
        }

        [Fact]
        public void DingSettingsAreRead()
        {
            WriteApp("DingCfg.xml", "<ding>" + string.Concat(DingNames.Select(n => "<" + n + " value='a" + n + "'/>")) + "</ding>");
            // The Ding singleton is shared across tests, so InitData is called to load the file
            // just written.
            SingleDingCfg.GetInstance().InitData();
            AssertDing("a");
        }

        [Fact]
        public void DingSettingsAreSavedAndReadAgain()
        {
            // The test starts from the "a" values on file, so reading "b" back after InitData
            // holds only if SaveSetting wrote them to the file.
            DingSettingsAreRead();
            SingleDingCfg cfg = SingleDingCfg.GetInstance();
            cfg.SetIsOpen("bisOpen");
            cfg.SetAddressGetToken("baddressGetToken");
            cfg.SetAppKey("bappKey");
            cfg.SetAppSecret("bappSecret");
            cfg.SetAppToken("bappToken");
            cfg.SetAppTokenTime("bappTokenTime");
            cfg.SetAddressRecieveMessage("baddressRecieveMessage");
            cfg.SetAgentID("bagentID");
            cfg.SetAddressGetPerson("baddressGetPerson");
            cfg.SaveSetting();
            cfg.InitData();
            AssertDing("b");
        }

        [Fact]
        public void MissingDingFileNamesItsPath()
        {
            // Writing and then deleting gives the path and leaves no file behind from an earlier
            // test.
            string path = WriteApp("DingCfg.xml", "");
            File.Delete(path);
            // Assert.Throws matches the exact type, so InitData must throw a plain Exception here,
            // not ITMException.
            Exception e = Assert.Throws<Exception>(() => SingleDingCfg.GetInstance().InitData());
            Assert.Contains(path, e.Message);
        }

        [Fact]
        public void AssemblyConfigIsFoundByNameAndType()
        {
            SingleAssemblyCfgMgr mgr = SingletonBase<SingleAssemblyCfgMgr>.Instance;
            // Names match in any case. FormA has a window record (A1) and a script record (A3),
            // and the type picks between them, while Btn exists only as a window.
            Assert.Equal("A1", mgr.GetFormAssemblyCfg("forma").GetPropVal("id"));
            Assert.Equal("A3", mgr.GetScriptAssemblyCfg("FORMA").GetPropVal("id"));
            Assert.Null(mgr.GetScriptAssemblyCfg("Btn"));
        }

        [Fact]
        public void ConfiguredFormIsCreated()
        {
            using (Form form = SingletonBase<SingleAssemblyCfgMgr>.Instance.GetForm("FormA"))
            {
                Assert.Equal(typeof(Form), form.GetType());
            }
        }

        [Fact]
        public void GetFormFailsForUnknownNameAndNonForm()
        {
            // "none" has no record; "Btn" has one, but its class is a Button, not a Form.
            Assert.Throws<ITMException>(() => SingletonBase<SingleAssemblyCfgMgr>.Instance.GetForm("none"));
            Assert.Throws<ITMException>(() => SingletonBase<SingleAssemblyCfgMgr>.Instance.GetForm("Btn"));
        }

        [Fact]
        public void NodeWindowOfATask()
        {
            // F1/N1 is node 1, whose relation leads to A1 with param1 R1 and no param2 or param3.
            Assert.Equal(new[] { "FormA", typeof(Form).Assembly.FullName, "System.Windows.Forms.Form", "R1", "", "" }, FlowNodeUI("F1", "N1", true));
        }

        [Fact]
        public void NodeWindowFallsBackToFlowThenZeroThenNothing()
        {
            // F3 has no node Nx but has a flow default, FormD; Fx has neither, so the record for
            // flow "0" is used.
            Assert.Equal("FormD", FlowNodeUI("F3", "Nx", true)[0]);
            Assert.Equal("Form0", FlowNodeUI("Fx", "Nx", true)[0]);
            // Renaming the default-window key removes both fallbacks; the next test's constructor
            // restores the data.
            WriteServer(Server.Replace("'/WorkFlow/GetBritezaFlowNodeDefaultLoad'", "'x'"));
            Assert.Equal(new[] { "", "", "", "", "", "" }, FlowNodeUI("F3", "Nx", false));
        }

        [Fact]
        public void StartWindowOfAFlow()
        {
            string[] outs = new string[6];
            Assert.True(SingleTaskUICfg.GetInstance().GetJrjflowStartWindow("F1", out outs[0], out outs[1], out outs[2], out outs[3], out outs[4], out outs[5]));
            // The start record holds no name, so 关联对象 comes from the method itself.
            Assert.Equal(new[] { "关联对象", "s.dll", "W", "", "", "" }, outs);
            // outs is reused, so the next check shows the failed call reset every output to an
            // empty string.
            Assert.False(SingleTaskUICfg.GetInstance().GetJrjflowStartWindow("F2", out outs[0], out outs[1], out outs[2], out outs[3], out outs[4], out outs[5]));
            Assert.Equal(new[] { "", "", "", "", "", "" }, outs);
        }

        [Fact]
        public void FlowOfAReportTemplateOnANode()
        {
            // R1 is param1 on node 1's relation, and node 1 belongs to flow F1.
            Assert.Equal("F1", SingleTaskUICfg.GetInstance().GetBritezaFlowOfReport("R1"));
        }

        [Fact]
        public void FlowOfAReportTemplateFailsForNoneOrSeveral()
        {
            // Rx is on no record; R3 is param1 of both default-window records, for flows F3 and
            // "0".
            Assert.Throws<ITMException>(() => SingleTaskUICfg.GetInstance().GetBritezaFlowOfReport("Rx"));
            Assert.Throws<ITMException>(() => SingleTaskUICfg.GetInstance().GetBritezaFlowOfReport("R3"));
        }

        [Fact]
        public void FlowsOfAWindow()
        {
            // Both node relations lead to A1, named FormA, so flows F1 and F2 come back; sorting
            // removes any dependence on their order.
            Assert.Equal(new[] { "F1", "F2" }, SingleTaskUICfg.GetInstance().GetBritezaFlowOfReportByAssociateForm("forma").OrderBy(s => s));
            Assert.Throws<ITMException>(() => SingleTaskUICfg.GetInstance().GetBritezaFlowOfReportByAssociateForm("none"));
        }

        [Fact]
        public void ReloadSeesTheServersChanges()
        {
            // Changes node 1's param1 to R9 and the start window class to W2.
            WriteServer(Server.Replace("'R1'", "'R9'").Replace("'W'", "'W2'"));
            Assert.Equal("F1", SingleTaskUICfg.GetInstance().GetBritezaFlowOfReport("R9"));
            string[] outs = new string[6];
            SingleTaskUICfg.GetInstance().GetJrjflowStartWindow("F1", out outs[0], out outs[1], out outs[2], out outs[3], out outs[4], out outs[5]);
            Assert.Equal("W2", outs[2]);
        }
    }
}
