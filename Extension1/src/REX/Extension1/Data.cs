/*
 * Holds the extension's saved state for the REX framework. Data derives from REXData: its
 * formatter-based save writes a DataSerializable object to the stream, and its formatter-based
 * load replaces that object with whatever the formatter reads back. The BinaryWriter and
 * BinaryReader overloads write and read nothing and only report success.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

using REX.Common;
using Autodesk.REX.Framework;

namespace REX.Extension1
{
    #region Extension Data

    [Serializable]
    class DataSerializable : REXExtensionDataSerializable
    {
        private Data DataRef = null;

        public DataSerializable()
        {

        }

        protected DataSerializable(SerializationInfo info, StreamingContext ctx)
        {
            
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext ctx)
        {
        }

        public void SetDataReference(Data data)
        {
            this.DataRef = data;
        }
    }

    class Data : REXData
    {
        /// <summary>
        /// Created in the constructor so the formatter save has an object to write, and replaced on
        /// each formatter load.
        /// </summary>
        internal DataSerializable DataSerializableRef;

        public Data(REXExtension Ext) : base(Ext)
        {
            VersionCurrent = 1;
            DataSerializableRef = new DataSerializable();         
        }

        public Extension ThisMainExtension
        {
            get
            {
                // Throws InvalidCastException if the owning extension is not an Extension.
                return (Extension)this.ThisExtension;
            }
        }

        #region Default Settings

        protected override void OnSetDefaults(REXUnitsSystemType UnitsSystem)
        {
        }

        protected override Boolean OnSave(ref BinaryWriter Data)
        {
            return true;
        }

        protected override Boolean OnLoad(ref BinaryReader Data)
        {
            return true;
        }

        protected override Boolean OnSave(ref Stream DataStream, ref IFormatter DataFormater)
        {
            // When the reference is null nothing is written, yet true is still returned.
            if (DataSerializableRef != null)
            {
                DataFormater.Serialize(DataStream, DataSerializableRef);
            }
         
            return true;
        }

        protected override Boolean OnLoad(ref Stream DataStream, ref IFormatter DataFormater)
        {
            // The cast throws if the stream holds another type, and nothing here catches it.
            this.DataSerializableRef = (DataSerializable)DataFormater.Deserialize(DataStream);
            return true;
        }

        #endregion
    }

    #endregion
}
