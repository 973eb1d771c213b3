using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace FenbeRex.SAInfrastructure.UnmanagedInterface
{
    /// <summary>
    /// The agent's log, FenbeRexAgent.log beside the executable. Each line is flushed as it is
    /// written, since under mono-service Main's finally may never run. A call before InitLogger or
    /// after Close writes nothing.
    /// </summary>
    public static class Log4cplus
    {
        private static readonly string[] m_szLevels = { "DEBUG", "INFO", "WARN", "ERROR" };
        private static readonly object m_oLock = new object();
        private static StreamWriter m_oWriter;
        private static int m_iLogLevel = 1;

        public static void InitLogger()
        {
            lock (m_oLock)
            {
                if (null == m_oWriter)
                {
                    m_oWriter = new StreamWriter(Path.Combine(Path.GetDirectoryName(typeof(Log4cplus).Assembly.Location), "FenbeRexAgent.log"), true);
                    m_oWriter.AutoFlush = true;
                }
            }
        }

        /// <summary>
        /// Takes DEBUG, INFO, WARN or ERROR; any other value leaves the level as it is.
        /// </summary>
        public static void SetLogLevel(string szLevel)
        {
            int iLevel = Array.IndexOf(m_szLevels, szLevel);
            if (0 <= iLevel)
            {
                m_iLogLevel = iLevel;
            }
        }

        public static void DEBUG_LogMessage(string szMessage, [CallerMemberName] string szCaller = "")
        {
            LogMessage("DEBUG", szMessage, szCaller);
        }

        public static void INFO_LogMessage(string szMessage, [CallerMemberName] string szCaller = "")
        {
            LogMessage("INFO", szMessage, szCaller);
        }

        public static void WARN_LogMessage(string szMessage, [CallerMemberName] string szCaller = "")
        {
            LogMessage("WARN", szMessage, szCaller);
        }

        public static void ERROR_LogMessage(string szMessage, [CallerMemberName] string szCaller = "")
        {
            LogMessage("ERROR", szMessage, szCaller);
        }

        /// <summary>
        /// Written whatever the level.
        /// </summary>
        public static void Persistent_LogMessage(string szMessage, [CallerMemberName] string szCaller = "")
        {
            LogMessage("PERSISTENT", szMessage, szCaller);
        }

        public static void Close()
        {
            lock (m_oLock)
            {
                m_oWriter?.Dispose();
                m_oWriter = null;
            }
        }

        private static void LogMessage(string szLevel, string szMessage, string szCaller)
        {
            // PERSISTENT is no level, so it is never below the set one.
            if (Array.IndexOf(m_szLevels, szLevel) < m_iLogLevel && "PERSISTENT" != szLevel)
            {
                return;
            }
            lock (m_oLock)
            {
                m_oWriter?.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1,-10} [{2}] {3}", DateTime.Now, szLevel, szCaller, szMessage));
            }
        }
    }
}
