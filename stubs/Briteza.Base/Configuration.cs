// 替身：代替厂商基础框架 Briteza.Base 的路径管理，只含本库调用的成员。
using System;

namespace Briteza.Base.Configuration
{
    /// <summary>
    /// 路径管理（替身）
    /// </summary>
    public class SinglePathMgr
    {
        private static SinglePathMgr m_instance;

        public static SinglePathMgr GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new SinglePathMgr();
            }
            return m_instance;
        }

        /// <summary>
        /// 应用程序目录
        /// </summary>
        public string GetDefaultPath_App()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
