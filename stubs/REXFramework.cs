// Stand-in for the REX framework (REX.Common, Autodesk.REX.Framework): the base classes that an
// extension and its data derive from, the Revit context, and the calls the host makes: create,
// run, and save and load the extension's data with a document.
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using REX.Common;

namespace REX.Common
{
    public enum REXUnitsSystemType { Metric, Imperial }

    public class REXRevitContext
    {
        public REXRevitContext(UIDocument activeUIDocument)
        {
            ActiveUIDocument = activeUIDocument;
        }

        public UIDocument ActiveUIDocument { get; private set; }

        public Document ActiveDocument
        {
            get { return ActiveUIDocument.Document; }
        }
    }
}

namespace Autodesk.REX.Framework
{
    public abstract class REXExtension
    {
        public REXRevitContext Revit { get; private set; }
        public REXData ExtensionData { get; protected set; }

        /// <summary>
        /// Host call: hands over the Revit context, lets the extension make its parts, then sets
        /// the data's defaults.
        /// </summary>
        public void Create(REXRevitContext revit, REXUnitsSystemType units)
        {
            Revit = revit;
            OnCreate();
            if (ExtensionData != null)
                ExtensionData.SetDefaults(units);
        }

        /// <summary>
        /// Host call: runs the extension.
        /// </summary>
        public bool Run()
        {
            return OnRun();
        }

        protected abstract void OnCreate();
        protected abstract bool OnRun();
    }

    public abstract class REXData
    {
        protected REXData(REXExtension ext)
        {
            ThisExtension = ext;
        }

        public REXExtension ThisExtension { get; private set; }
        public int VersionCurrent { get; set; }

        public void SetDefaults(REXUnitsSystemType units)
        {
            OnSetDefaults(units);
        }

        /// <summary>
        /// Host call: writes the data version, then the extension's binary and formatted data.
        /// </summary>
        public bool Save(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(VersionCurrent);
            IFormatter formatter = new BinaryFormatter();
            bool saved = OnSave(ref writer) && OnSave(ref stream, ref formatter);
            writer.Flush();
            return saved;
        }

        /// <summary>
        /// Host call: reads back what Save wrote, in the same order.
        /// </summary>
        public bool Load(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            reader.ReadInt32();
            IFormatter formatter = new BinaryFormatter();
            return OnLoad(ref reader) && OnLoad(ref stream, ref formatter);
        }

        protected abstract void OnSetDefaults(REXUnitsSystemType UnitsSystem);
        protected abstract bool OnSave(ref BinaryWriter Data);
        protected abstract bool OnLoad(ref BinaryReader Data);
        protected abstract bool OnSave(ref Stream DataStream, ref IFormatter DataFormater);
        protected abstract bool OnLoad(ref Stream DataStream, ref IFormatter DataFormater);
    }

    [System.Serializable]
    public abstract class REXExtensionDataSerializable : ISerializable
    {
        public abstract void GetObjectData(SerializationInfo info, StreamingContext ctx);
    }
}
