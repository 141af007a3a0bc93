using System;
using System.Xml;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace mb_starter
{ 
    internal class StartMB
    {
        public StartMB()
        {
        }

        public void Start()
        {
            try
            {
                if(GetAutoRun())
                {
                    Process process = new Process();
                    // Mono: a backslash in the path makes the program's folder count as its parent, where its assemblies are not found.
                    process.StartInfo.FileName = Path.Combine(Application.StartupPath, "galnonia.exe");
                    process.StartInfo.Arguments = "SystemStartUp";
                    process.Start();
                }
                else
                {
                    Application.Exit();
                }
            }
            catch { }
        }

        public static bool GetAutoRun()
        {
            string str = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\RalvaRen\settings.xml";

            // A missing settings file counts as autostart enabled, so a first run still launches
            // the app.
            if (!File.Exists(@str))
            {
                return true;
            }

            XmlDocument xmlDOC = new XmlDocument();
            // No resolver is set, so external DTDs and entities are not fetched while loading.
            xmlDOC.XmlResolver = null;
            xmlDOC.Load(@str);

            bool autostart = true;

            // Only a root element named Settings is matched; any other root, or a missing AutoRun
            // element or IsAutoRun attribute, leaves autostart true.
            XmlElement tempSetting = (XmlElement)xmlDOC.SelectSingleNode("Settings");

            if (tempSetting != null)
            {
                XmlElement tempElement = (XmlElement)tempSetting.SelectSingleNode("AutoRun");
                if (tempElement != null && tempElement.Attributes["IsAutoRun"] != null)
                {
                    // Convert.ToBoolean accepts only "True" or "False" in any case; other text
                    // throws FormatException, which Start's empty catch swallows, so nothing is
                    // launched.
                    autostart = Convert.ToBoolean(tempElement.Attributes["IsAutoRun"].Value.ToString());
                }
            }

            return autostart;
        }
    }
}
