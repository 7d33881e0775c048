// 替身：代替厂商的应用服务器。服务器即应用目录下的 BritezaServer.json，每次调用都重新读取：
// 键为类名或服务路径，值为扁平记录的数组。
using System.IO;
using Briteza.Base.Configuration;
using Newtonsoft.Json.Linq;

namespace Briteza.Base.WebService
{
    /// <summary>
    /// 应用服务调用（替身）
    /// </summary>
    public class AppInvoke
    {
        /// <summary>
        /// 读取服务器文件中某键下的记录，无时为null
        /// </summary>
        internal static JArray Records(string _strKey)
        {
            string path = Path.Combine(SinglePathMgr.GetInstance().GetDefaultPath_App(), "BritezaServer.json");
            return JObject.Parse(File.ReadAllText(path))[_strKey] as JArray;
        }

        /// <summary>
        /// 返回 url/method 下的记录，转换为T；无记录时为default(T)
        /// </summary>
        public T Raw_POST<T>(string _strUrl, string _strMethod, string _strJson, bool _bFlag)
        {
            JArray records = Records(_strUrl + "/" + _strMethod);
            return records == null || records.Count == 0 ? default(T) : records.ToObject<T>();
        }
    }
}
