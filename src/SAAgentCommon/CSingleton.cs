using System;

namespace FenbeRex.SAAgentCommon
{
    /// <summary>
    /// One shared instance per T, made on the first call; safe from several threads.
    /// </summary>
    public static class CSingleton<T> where T : new()
    {
        private static readonly Lazy<T> m_oInstance = new Lazy<T>(() => new T(), true);

        public static T CreateInstance()
        {
            return m_oInstance.Value;
        }
    }
}
