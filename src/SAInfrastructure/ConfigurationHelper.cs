using System.Xml;

namespace FenbeRex.SAInfrastructure.AgentConfiguration
{
    public static class ConfigurationHelper
    {
        /// <summary>
        /// Sets szValue from the property of a section of the loaded agent config; Success false
        /// when the section or the property is not there.
        /// </summary>
        public static Error.Error GetPropertiesValue(AgentConfig otAgentConfig, string szSection, string szProperty, ref string szValue)
        {
            Error.Error otError = new Error.Error();
            XmlElement otProperty = otAgentConfig.m_oDocument?.DocumentElement[szSection]?[szProperty];

            if (null == otProperty)
            {
                otError.Success = false;
            }
            else
            {
                szValue = otProperty.InnerText;
            }
            return otError;
        }
    }
}
