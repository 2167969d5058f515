// Stand-in for the Revit API: the application (shared parameter files, tolerances, new
// documents), the UI document and TaskDialog (which prints to the console), Revit's exceptions
// and the namespaces the add-in imports without using their types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        public Application()
        {
            Create = new Creation.Application();
        }

        /// <summary>
        /// The stand-in takes the place of Revit 2015.
        /// </summary>
        public string VersionNumber
        {
            get { return "2015"; }
        }

        /// <summary>
        /// The shortest curve Revit accepts: 1/32 inch, in feet.
        /// </summary>
        public double ShortCurveTolerance
        {
            get { return 1.0 / 384; }
        }

        public string SharedParametersFilename { get; set; }
        public Creation.Application Create { get; private set; }

        public DB.Document NewProjectDocument(UnitSystem unitSystem)
        {
            return new DB.Document(this);
        }

        /// <summary>
        /// Reads the shared parameter file named by SharedParametersFilename: tab-separated GROUP
        /// lines (id, name) and PARAM lines (guid, name, data type, data category, group id, ...).
        /// Null when there is no such file.
        /// </summary>
        public DefinitionFile OpenSharedParameterFile()
        {
            if (string.IsNullOrEmpty(SharedParametersFilename) || !File.Exists(SharedParametersFilename))
                return null;
            DefinitionFile file = new DefinitionFile();
            Dictionary<string, DefinitionGroup> groups = new Dictionary<string, DefinitionGroup>();
            foreach (string[] f in File.ReadAllLines(SharedParametersFilename).Select(l => l.Split('\t')))
            {
                if (f[0] == "GROUP" && f.Length >= 3)
                {
                    groups[f[1]] = new DefinitionGroup(f[2]);
                    file.Groups.Add(groups[f[1]]);
                }
                else if (f[0] == "PARAM" && f.Length >= 6 && groups.ContainsKey(f[5]))
                {
                    ParameterType type = (ParameterType)Enum.Parse(typeof(ParameterType), f[3], true);
                    groups[f[5]].Definitions.Add(new ExternalDefinition(f[2], new Guid(f[1]), type));
                }
            }
            return file;
        }
    }
}

namespace Autodesk.Revit.UI
{
    public class TaskDialog
    {
        public static void Show(string title, string mainInstruction)
        {
            Console.WriteLine(title + ": " + mainInstruction);
        }
    }

    public class UIDocument
    {
        public UIDocument(DB.Document doc)
        {
            Document = doc;
            Selection = new Selection.Selection();
        }

        public DB.Document Document { get; private set; }
        public Selection.Selection Selection { get; private set; }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public class Selection
    {
        private List<ElementId> ids = new List<ElementId>();

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            ids = elementIds.ToList();
        }
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException
    {
        public ApplicationException(string message) : base(message)
        {
        }
    }

    public class ArgumentException : ApplicationException
    {
        public ArgumentException(string message) : base(message)
        {
        }
    }

    public class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException(string message) : base(message)
        {
        }
    }

    public class ModificationOutsideTransactionException : InvalidOperationException
    {
        public ModificationOutsideTransactionException(string message) : base(message)
        {
        }
    }
}

// The add-in imports these namespaces without using a type from them; each holds one type.
namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual, ReadOnly }
}

namespace Autodesk.Revit.DB.Analysis
{
    public enum AnalysisDisplayStyleType { Colored, Markers }
}

namespace Autodesk.Revit.DB.Events
{
    public class DocumentChangedEventArgs : EventArgs
    {
    }
}
