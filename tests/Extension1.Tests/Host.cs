using System;
using System.IO;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using REX.Common;
using Xunit;

// The importer keeps its settings and results in static fields and the tests capture the console:
// they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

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

        /// <summary>
        /// Writes a 12d XML file holding children in its model, with metre units and the base point
        /// when one is given.
        /// </summary>
        public static string Write12dXml(string children, string basePoint = null)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".12dxml");
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
                "<xml12d xmlns=\"http://www.12d.com/schema/xml12d-10.0\"><meta_data><units><metric><linear>metre</linear></metric></units>" +
                (basePoint == null ? "" : "<base_point>" + basePoint + "</base_point>") +
                "</meta_data><model><name>m</name><children>" + children + "</children></model></xml12d>");
            return path;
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
