using System;
using System.IO;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using REX.Common;

namespace Extension1.Tests
{
    /// <summary>
    /// Does the host's part, as the example does: a project as a template has it, the extension
    /// created in it, and the console captured while a call runs.
    /// </summary>
    static class Host
    {
        public static Document NewProject()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Document doc = new Application().NewProjectDocument(UnitSystem.Metric);
            using (Transaction t = new Transaction(doc, "Project template"))
            {
                t.Start();
                doc.Create.NewLevel(0);
                PipeType.Create(doc, "Standard");
                t.Commit();
            }
            return doc;
        }

        public static REX.Extension1.Extension NewExtension(Document doc)
        {
            REX.Extension1.Extension extension = new REX.Extension1.Extension();
            extension.Create(new REXRevitContext(new UIDocument(doc)), REXUnitsSystemType.Metric);
            return extension;
        }

        public static string Console(Action action)
        {
            TextWriter old = System.Console.Out;
            StringWriter captured = new StringWriter();
            System.Console.SetOut(captured);
            try
            {
                action();
            }
            finally
            {
                System.Console.SetOut(old);
            }
            return captured.ToString();
        }
    }
}
