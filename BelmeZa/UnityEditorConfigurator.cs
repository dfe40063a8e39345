using System.Xml;
using log4net;
using log4net.Config;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// The log4net configuration asset that Debug loads from Resources at Debug.LOG4NET_CONFIG_PATH.
    /// It holds the log4net XML configuration (a &lt;log4net&gt; element) and applies it to the
    /// default repository.
    /// </summary>
    public class UnityEditorConfigurator : ScriptableObject
    {
        public string m_Log4NetConfig;

        /// <summary>
        /// Throws when the XML is missing or malformed, so Debug falls back to its default setup.
        /// </summary>
        public void Init()
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(m_Log4NetConfig);
            XmlConfigurator.Configure(LogManager.GetRepository(), document.DocumentElement);
        }
    }
}
