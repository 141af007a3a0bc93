/*
 * Reads an autorun flag from an XML settings file in the user's application-data folder and, if it
 * is on, launches galnonia.exe from the startup folder with the argument "SystemStartUp".
 * Otherwise the application exits. A missing file, element or attribute counts as on, and any
 * exception in Start is swallowed, so neither branch runs.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace mb_starter
{ 
    internal class StartMB
    {
        public void Start()
        {
            try
            {
                if(GetAutoRun())
                {
                    Process process = new Process();
                    // Combined, not joined with a backslash: under Mono the new copy would look for its
                    // assemblies in the wrong folder.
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
            string settingsPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\RalvaRen\settings.xml";

            if (!File.Exists(settingsPath))
            {
                return true;
            }

            XmlDocument settingsXml = new XmlDocument();
            // With no resolver, DTDs or external entities that the file references are not fetched
            // while it loads.
            settingsXml.XmlResolver = null;
            settingsXml.Load(settingsPath);

            bool autostart = true;

            // On the document node this matches only a root element named Settings.
            XmlElement settingsElement = (XmlElement)settingsXml.SelectSingleNode("Settings");

            if (settingsElement != null)
            {
                XmlElement autoRunElement = (XmlElement)settingsElement.SelectSingleNode("AutoRun");
                if (autoRunElement != null && autoRunElement.Attributes["IsAutoRun"] != null)
                {
                    // "True" or "false" in any letter case parse; other text throws a
                    // FormatException, which reaches Start's catch.
                    autostart = Convert.ToBoolean(autoRunElement.Attributes["IsAutoRun"].Value);
                }
            }

            return autostart;
        }
    }
}
