// 替身：代替厂商基础框架 Briteza.Base 的单例基类与异常，只含本库调用的成员。
using System;

namespace Briteza.Base.Global
{
    /// <summary>
    /// 单例基类（替身），首次使用时创建
    /// </summary>
    public class SingletonBase<T> where T : new()
    {
        private static T m_instance;

        public static T Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new T();
                }
                return m_instance;
            }
        }
    }

    /// <summary>
    /// 错误级别（替身）
    /// </summary>
    public enum emErrorCodeLevel
    {
        Exception,
        定制
    }

    /// <summary>
    /// 业务异常（替身）
    /// </summary>
    public class ITMException : Exception
    {
        public ITMException(emErrorCodeLevel _level, string _strMessage) : base(_strMessage)
        {
        }
    }
}
