using System.IO;
using System.Xml.Serialization;

namespace JALLEZA
{
    /// <summary>
    /// System settings, kept in the settings XML file of the working folder
    /// </summary>
    public class SystemXML
    {
        /// <summary>Settings XML file</summary>
        private const string FILE_NAME = "SystemXML.xml";

        /// <summary>Settings</summary>
        public PARAMETER Paramater = new PARAMETER();

        /// <summary>
        /// Reads the settings file; without it the defaults stand
        /// </summary>
        public SystemXML()
        {
            if (File.Exists(FILE_NAME))
            {
                using (FileStream stream = File.OpenRead(FILE_NAME))
                {
                    Paramater = (PARAMETER)new XmlSerializer(typeof(PARAMETER)).Deserialize(stream);
                }
            }
        }

        /// <summary>
        /// Saves the settings to the settings file
        /// </summary>
        public void Write()
        {
            using (FileStream stream = File.Create(FILE_NAME))
            {
                new XmlSerializer(typeof(PARAMETER)).Serialize(stream, Paramater);
            }
        }

        /// <summary>
        /// Settings values
        /// </summary>
        public class PARAMETER
        {
            /// <summary>Protocol name, one of the three that the search dialog compares</summary>
            public string CommProtocol = "Modbus RTU";
            /// <summary>Port</summary>
            public string CommPort = "COM1";
            /// <summary>Baud rate</summary>
            public string CommSpeed = "9600";
            /// <summary>Data bits and parity: "8 none", "7 none", "8 even", "7 even", "8 odd" or "7 odd"</summary>
            public string CommDatabitParity = "8 none";
            /// <summary>Stop bits (0: one, else two)</summary>
            public int CommStop = 0;
            /// <summary>Timeout (ms)</summary>
            public int CommTimeout = 200;
            /// <summary>Units searched, numbered from 1 (at most 31)</summary>
            public int MaxConnect = 31;
        }
    }
}
