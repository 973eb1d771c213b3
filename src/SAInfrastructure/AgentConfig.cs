/*
 * Reads the agent's XML settings into plain fields. LoadConf fills LogLevel and the worker
 * recovery interval from the AgentSettings element, then keeps the parsed document so
 * ConfigurationHelper can look up other sections later. Any exception in the load is reported as
 * Success false.
 */
using System;
using System.IO;
using System.Xml;

namespace FenbeRex.SAInfrastructure.AgentConfiguration
{
    public class AgentSettingsConfig
    {
        public string LogLevel;
        /// <summary>
        /// Parsed with int.Parse, so a non-numeric value or one outside the int range fails the
        /// whole load.
        /// </summary>
        public int IntervalForWorkerRecoverySec;
    }

    public class AgentCommunicationConfig
    {
        public AgentSettingsConfig m_oAgentSettingsConfig = new AgentSettingsConfig();
    }

    /// <summary>
    /// The agent config file AgentConfig.xml beside the executable. Each LoadConf reads it anew; a
    /// missing or unreadable file gives Success false.
    /// </summary>
    public class AgentConfig
    {
        public AgentCommunicationConfig m_AgentCommunication = new AgentCommunicationConfig();
        internal XmlDocument m_oDocument;

        public Error.Error LoadConf()
        {
            Error.Error otError = new Error.Error();
            XmlDocument otDocument = new XmlDocument();

            try
            {
                otDocument.Load(Path.Combine(Path.GetDirectoryName(typeof(AgentConfig).Assembly.Location), "AgentConfig.xml"));
                // A missing AgentSettings, LogLevel or IntervalForWorkerRecoverySec element gives
                // null here and a NullReferenceException below, which is caught as a failed load.
                XmlElement otSettings = otDocument.DocumentElement["AgentSettings"];
                m_AgentCommunication.m_oAgentSettingsConfig.LogLevel = otSettings["LogLevel"].InnerText;
                m_AgentCommunication.m_oAgentSettingsConfig.IntervalForWorkerRecoverySec = int.Parse(otSettings["IntervalForWorkerRecoverySec"].InnerText);
                // Stored last, so a failed load keeps any earlier document. LogLevel may already
                // be overwritten when the interval fails to parse.
                m_oDocument = otDocument;
            }
            catch (Exception)
            {
                otError.Success = false;
            }
            return otError;
        }
    }
}
