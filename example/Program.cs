using System;
using System.IO;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using REX.Common;

namespace Example
{
    /// <summary>
    /// Does the host's part: opens a project as a template has it, creates and runs the extension
    /// as REX does, then saves and reloads the extension's data as REX does with a document.
    /// </summary>
    class Program
    {
        static int Main()
        {
            Application app = new Application();
            Document doc = app.NewProjectDocument(UnitSystem.Metric);
            using (Transaction t = new Transaction(doc, "Project template"))
            {
                t.Start();
                doc.Create.NewLevel(0);
                PipeType.Create(doc, "Standard");
                t.Commit();
            }

            REX.Extension1.Extension extension = new REX.Extension1.Extension();
            extension.Create(new REXRevitContext(new UIDocument(doc)), REXUnitsSystemType.Metric);
            Console.WriteLine("Extension run " + (extension.Run() ? "completed." : "stopped."));

            MemoryStream stored = new MemoryStream();
            bool saved = extension.ExtensionData.Save(stored);
            stored.Position = 0;
            bool loaded = extension.ExtensionData.Load(stored);
            Console.WriteLine("Extension data saved with the document (" + stored.Length + " bytes): " + saved + "; loaded again: " + loaded);
            return saved && loaded ? 0 : 1;
        }
    }
}
