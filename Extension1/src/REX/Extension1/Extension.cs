using Autodesk.REX.Framework;

using REX.Extension1.Main.Revit;

namespace REX.Extension1
{
    /// <summary>
    /// The class the REX host creates and runs. It holds the extension's data and its Revit part;
    /// the Revit context comes from the host.
    /// </summary>
    public class Extension : REXExtension
    {
        internal ExtensionRevit ExtensionRevit { get; private set; }

        protected override void OnCreate()
        {
            ExtensionData = new Data(this);
            ExtensionRevit = new ExtensionRevit(this);
        }

        protected override bool OnRun()
        {
            return ExtensionRevit.Run();
        }
    }
}
