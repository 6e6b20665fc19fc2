using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace MTeScaleServer.Utility
{
    /// <summary>
    /// The program's settings, read once from AppSettings.xml in the application's base directory;
    /// without that file the defaults of AppSettings are used.
    /// </summary>
    public class ApplicationSettings
    {
        private static ApplicationSettings _instance;

        private ApplicationSettings()
        {
            string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppSettings.xml");
            AppSettings = new AppSettings();
            if (File.Exists(fileName))
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    AppSettings = (AppSettings)new XmlSerializer(typeof(AppSettings)).Deserialize(stream);
                }
            }

            // Each configured assembly is loaded by name; its table handlers are found by scanning it.
            AssemblyList = new Dictionary<string, Assembly>();
            foreach (string assemblyName in AppSettings.Assemblies)
            {
                AssemblyList[assemblyName] = Assembly.Load(assemblyName);
            }
        }

        public static ApplicationSettings Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new ApplicationSettings();
                return _instance;
            }
        }

        public AppSettings AppSettings { get; set; }

        public Dictionary<string, Assembly> AssemblyList { get; set; }
    }

    /// <summary>
    /// The settings as they stand in AppSettings.xml.
    /// </summary>
    public class AppSettings
    {
        public string UserName { get; set; } = "";
        public string Password { get; set; } = "";
        public string DataSource { get; set; } = "";
        // For ODBC the DSN name.
        public string Database { get; set; } = "";
        // SqlServer, ODBC or Access.
        public string ProviderName { get; set; } = "";
        // OldFormat or NewFormat, used when the layout cannot be detected.
        public string DatabaseFormat { get; set; } = "";
        public bool UseTxtFile { get; set; }
        public string TxtFilePath { get; set; } = "";

        // Names of the assemblies that hold the table handlers.
        [XmlArrayItem("Assembly")]
        public List<string> Assemblies { get; set; } = new List<string>();
    }
}
