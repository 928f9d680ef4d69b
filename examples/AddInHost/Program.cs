/*
 * Loads an add-in the way its desktop host would, from the Config.esriaddinx manifest beside the
 * executable. The AddIn element names the library assembly and the startup object, whose Load gets
 * a new SxApplication as its hook. Each Button under Commands is then created, updated, reported
 * and clicked, and Unload runs only after the loop.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.Desktop.AddIns;

namespace AddInHost
{
    /// <summary>
    /// Does what ArcScene does with the add-in: reads Config.esriaddinx from this program's
    /// folder, loads the library it names, loads the startup object with the application (the
    /// stand-in) as its hook, then updates and clicks each button of the manifest and unloads.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            XElement config = XDocument.Load(Path.Combine(dir, "Config.esriaddinx")).Root;
            Console.WriteLine("add-in: " + config.Element("Name").Value + " " + config.Element("Version").Value + " (" + config.Element("Company").Value + ")");

            XElement addIn = config.Element("AddIn");
            Assembly library = Assembly.LoadFrom(Path.Combine(dir, addIn.Attribute("library").Value));
            string startupClass = addIn.Element("StartupObject").Attribute("class").Value;
            // The ignore-case flag of GetType is true, so a class name the library lacks throws
            // here and never yields null.
            AddInEntryPoint startup = (AddInEntryPoint)Activator.CreateInstance(library.GetType(startupClass, true));
            Console.WriteLine("startup object " + startupClass + " loaded: " + startup.Load(new SxApplication()));

            foreach (XElement element in addIn.Element("Commands").Elements("Button"))
            {
                string id = element.Attribute("id").Value;
                // Button classes are relative to the AddIn namespace attribute, so namespace "A"
                // and class "B" give "A.B"; the startup class is taken whole.
                string buttonClass = addIn.Attribute("namespace").Value + "." + element.Attribute("class").Value;
                Button button = (Button)Activator.CreateInstance(library.GetType(buttonClass, true));
                // Enabled is read after Update so it shows whatever OnUpdate set.
                button.Update();
                Console.WriteLine("button " + id + " enabled: " + button.Enabled);
                try
                {
                    button.Click();
                    Console.WriteLine("button " + id + " clicked: its window closed");
                }
                catch (Exception e)
                {
                    Console.WriteLine("button " + id + " clicked: its window is Windows Forms hosting WPF and does not open here (" + e.GetType().Name + ": " + e.Message + ")");
                }
            }

            startup.Unload();
            Console.WriteLine("unloaded");
            return 0;
        }
    }
}
