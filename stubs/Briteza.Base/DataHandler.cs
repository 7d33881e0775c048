// 替身：代替厂商基础框架 Briteza.Base 的反射帮助类，只含本库调用的成员。
using System;
using System.IO;
using System.Reflection;
using Briteza.Base.Configuration;

namespace Briteza.Base.DataHandler
{
    /// <summary>
    /// 反射帮助类（替身）
    /// </summary>
    public class ReflectHelper
    {
        /// <summary>
        /// 加载程序集（应用目录下的同名文件，否则按程序集名称）并创建类的实例；无此类时返回null
        /// </summary>
        public static object CreateCoClass(string _strAssemblyName, string _strClassName)
        {
            string path = Path.Combine(SinglePathMgr.GetInstance().GetDefaultPath_App(), _strAssemblyName);
            Assembly assembly = File.Exists(path) ? Assembly.LoadFrom(path) : Assembly.Load(_strAssemblyName);
            Type type = assembly.GetType(_strClassName);
            return type == null ? null : Activator.CreateInstance(type);
        }
    }
}
