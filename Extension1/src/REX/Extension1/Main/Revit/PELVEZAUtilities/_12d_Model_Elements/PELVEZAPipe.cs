/*
 * Creates pipes in a Revit document behind one wrapper type, and reads and sets their diameter and
 * vertical justification. The static create method builds a native Pipe (PELVEZAPipe2014) when the
 * symbol is the round-pipe symbol, and otherwise a beam-placed family instance (PELVEZAPipe2013).
 * The base class supplies neutral defaults that both subclasses override. Justification goes
 * through vJustification, which calls the protected getter and setter, so each subclass maps the
 * three Z_Justification values onto its own parameter codes. The family-instance variant also
 * picks parameter names and codes by MyRevitApp.REVIT_VERSION, treating 2013 apart from every
 * other version.
 */
using System.Linq;
using System;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Plumbing;

namespace REX.Extension1.Main.Revit.PELVEZAUtilities._12d_Model_Elements
{
    public class PELVEZAPipe
    {
        public enum Z_Justification { Z_TOP,Z_CENTRE,Z_BOTTOM};

        /// <summary>
        /// Create an instance of PELVEZAPipe depending on the type of symbol parameter passed.
        /// </summary>
        public static PELVEZAPipe create(Document doc, XYZ strt, XYZ end, double diameter, Level level, FamilySymbol symbol, Z_Justification justification = Z_Justification.Z_CENTRE)
        {
            // Any exception from the symbol comparison or from building the native pipe is
            // swallowed, so control falls through to the family-instance variant.
            try
            {
                if(PELVEZAUtilities.RoundPipeSymbol.Equals(symbol))
                    return new PELVEZAPipe2014(doc, strt, end, diameter, level, justification);
            }
            catch (Exception e)
            {
                //ignore
            }

            return new PELVEZAPipe2013(doc, strt, end, diameter, level, symbol, justification);
        }

        /// <summary>
        /// Defaults for a wrapper with no element behind it: no element id, no element, a diameter
        /// of Double.MinValue whose setter does nothing, and centre justification.
        /// </summary>
        public virtual ElementId Id
        {
            get { return ElementId.InvalidElementId; }
        }

        //get the actual Element
        public virtual Element Element
        {
            get{return null;}
        }

        //get or set the diameter
        public virtual double Diameter
        {
            get { return Double.MinValue; }
            set { }
        }

        /// <summary>
        /// Routes through the protected virtual accessors, so subclasses override those rather than
        /// this property.
        /// </summary>
        public virtual Z_Justification vJustification
        {
            set { setZJustification(value); }
            get { return getZJustification(); }
        }

        protected virtual Z_Justification getZJustification()
        {
            return Z_Justification.Z_CENTRE;
        }

        protected virtual void setZJustification(Z_Justification just)
        {

        }
    }

    public class PELVEZAPipe2013 : PELVEZAPipe
    {
        protected FamilyInstance pipe;

        public PELVEZAPipe2013(Document doc, XYZ strt, XYZ end, double diameter, Level level, FamilySymbol symbol, Z_Justification justification = Z_Justification.Z_CENTRE)
        {
            Curve c = ElementUtilities2015.createLine(doc, strt, end);
            // The family instance is placed as a structural beam along curve c on the given level.
            pipe = doc.Create.NewFamilyInstance(c, symbol, level, StructuralType.Beam);

            // Goes through the Diameter setter, which writes the named Diameter parameter with
            // false as setParameter's last argument.
            Diameter = diameter;
            setZJustification(justification);

            // Exact, case-sensitive name match against the drainage channel symbol.
            if (symbol.Name.Equals(PELVEZAUtilities.DRAINAGE_CHANNEL_SYMBOL_NAME))
            {
                //left justification needed for drainage channel
                setYJustification();
            }
        }

        public override ElementId Id
        {
            get { return pipe.Id; }
        }

        //get the actual Element
        public override Element Element
        {
            get{return pipe;}
        }

        //get or set the diameter
        public override double Diameter
        {
            get { return pipe.get_Parameter("Diameter").AsDouble(); }
            set { PELVEZAUtilities.setParameter(pipe, "Diameter", value, false); }
        }

        protected string getYJustificationParamName()
        {
            // Parameter names differ between Revit 2013 families and later ones; every version
            // other than 2013 uses the shorter names.
            if(MyRevitApp.REVIT_VERSION != 2013)
                return "y Justification";

            return "Lateral Justification";
        }

        protected string getZOffsetParamName()
        {
            if(MyRevitApp.REVIT_VERSION != 2013)
                return "z Offset Value";

            return "z-Direction Offset Value";
        }

        protected string getZJustificationParamName()
        {
            if(MyRevitApp.REVIT_VERSION != 2013)
                return "z Justification";

            return "z-Direction Justification";
        }

        protected override Z_Justification getZJustification()
        {
            int justification = pipe.get_Parameter(getZJustificationParamName()).AsInteger();
            // Revit 2013 codes are 0 top, 1 centre and 2 bottom. Other versions use 0 top and 3
            // bottom, and every other code, including 1 and 2, reads as centre.
            if(MyRevitApp.REVIT_VERSION == 2013)
            {
                switch (justification)
                {
                    case 0: return Z_Justification.Z_TOP;
                    case 1: return Z_Justification.Z_CENTRE;
                    case 2: return Z_Justification.Z_BOTTOM; 
                    default:return Z_Justification.Z_CENTRE;
                }
            }

            switch (justification)
            {
                case 0: return Z_Justification.Z_TOP;
                case 3: return Z_Justification.Z_BOTTOM;
                default:return Z_Justification.Z_CENTRE;
            }
        }

        protected void setYJustification()
        {

            // The lateral parameter is set to code 0 under 2013 and to 1 otherwise.
            if(MyRevitApp.REVIT_VERSION == 2013)
            {
                pipe.get_Parameter(getYJustificationParamName()).Set(0);
            } else
            {
                pipe.get_Parameter(getYJustificationParamName()).Set(1);
            }
        }

        /// <summary>
        /// Inverse of getZJustification, so a value written here reads back as the same
        /// Z_Justification; for example, Z_BOTTOM writes 2 under 2013 and 3 elsewhere.
        /// </summary>
        protected override void setZJustification(Z_Justification justification)
        {
            if(MyRevitApp.REVIT_VERSION == 2013)
            {
                switch (justification)
                {
                    case Z_Justification.Z_TOP: { pipe.get_Parameter(getZJustificationParamName()).Set(0); break; }
                    case Z_Justification.Z_BOTTOM: { pipe.get_Parameter(getZJustificationParamName()).Set(2); break; }
                    case Z_Justification.Z_CENTRE: { pipe.get_Parameter(getZJustificationParamName()).Set(1); break; }
                    default: {pipe.get_Parameter(getZJustificationParamName()).Set(1);break;}
                }

            } else 
            {
                switch (justification)
                {
                    case Z_Justification.Z_TOP: { pipe.get_Parameter(getZJustificationParamName()).Set(0); break; }
                    case Z_Justification.Z_BOTTOM: { pipe.get_Parameter(getZJustificationParamName()).Set(3); break; }
                    case Z_Justification.Z_CENTRE: { pipe.get_Parameter(getZJustificationParamName()).Set(1); break; }
                    default: {pipe.get_Parameter(getZJustificationParamName()).Set(1);break;}
                }
            }
        }


        /// <summary>
        /// Derives a vertical offset in millimetres from the diameter and the current
        /// justification, and writes it as text with SetValueString. Pipes of 200 mm or more get 0.
        /// Below that, half the diameter is shifted by 95.5 mm: a 150 mm pipe gives 75 - 95.5 =
        /// -20.5 for top, 75 + 95.5 = 170.5 for bottom, and 0 for centre.
        /// </summary>
        protected void calculateZOffset(double diameter)
        {
            double zOffset = 0;
            double diameterInMM = MetricConversion.ConvertFeetToMillimetres(diameter); //convert to mm
            string paramName = getZOffsetParamName();
            //mm

            if (diameterInMM >= 200)
            {
                pipe.get_Parameter(paramName).SetValueString(zOffset.ToString()); //assume its center justified
            }
            else
            {
                //calculating offsets for pipes with diameter < 200mm          
                switch (getZJustification())
                {
                    case Z_Justification.Z_TOP:{zOffset = diameterInMM / 2 - 95.5; break;}
                    case Z_Justification.Z_BOTTOM: { zOffset = diameterInMM / 2 + 95.5; break;}
                    case Z_Justification.Z_CENTRE: { zOffset = 0; break;}
                    default: { zOffset = 0; break; }
                }
                pipe.get_Parameter(paramName).SetValueString(zOffset.ToString());
            }
        }
    }

    //implements PELVEZAPipe for Revit 2014
    public class PELVEZAPipe2014 : PELVEZAPipe
    {
        /// <summary>
        /// Native Revit pipe created by the constructor; all accessors read and write its
        /// parameters.
        /// </summary>
        protected Pipe pipe;

        public PELVEZAPipe2014(Document doc, XYZ strt, XYZ end, double diameter, Level level, Z_Justification justification = Z_Justification.Z_CENTRE)
        {
            //move the z down or up depending on offset required, so Revit creates the pipe at the correct height
            //otherwise the pipe is below the height required, since revit keeps the invert height as the z
            //so we have to move the pipe
            switch(justification)
            {
                // Example: a diameter of 1 ft with Z_TOP moves a start z of 10 to 9.5, and
                // Z_BOTTOM moves it to 10.5. Centre leaves the points unchanged.
                case Z_Justification.Z_TOP: 
                    {
                        strt = new XYZ(strt.X, strt.Y, strt.Z - diameter * 0.5);
                        end = new XYZ(end.X, end.Y, end.Z - diameter * 0.5);
                        break;
                    }
                case Z_Justification.Z_BOTTOM: { 
                        strt = new XYZ(strt.X, strt.Y, strt.Z + diameter * 0.5);
                        end = new XYZ(end.X, end.Y, end.Z + diameter * 0.5);
                        break;
                    }
                //no need for centrefor revit 2014. We just keep the xyzm move down but the same by default
            }

            // Takes the first PipeType named Standard, ignoring case; if the document has none,
            // pipeType is null when it is passed to NewPipe.
            PipeType pipeType = new FilteredElementCollector(doc).OfClass(typeof(PipeType)).Cast<PipeType>().Where(p => p.Name.Equals("Standard", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

            pipe = doc.Create.NewPipe(strt, end, pipeType);

            // The size is set first and the offset type second.
            Diameter = diameter;
            setZJustification(justification);
        }

        public override ElementId Id
        {
            get { return pipe.Id; }
        }

        //get the actual Element
        public override Element Element
        {
            get{return pipe;}
        }

        //get or set the diameter
        public override double Diameter
        {
            get { return pipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).AsDouble(); }
            set { 

                    // Writes the value twice: once through the shared helper with true as its last
                    // argument, then straight into the built-in diameter parameter.
                    PELVEZAUtilities.setParameter(pipe, "Diameter", value, true); //this should always be in FEET for revit 2014 pipes!
                    pipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).Set(value);
            }
        }

        protected override Z_Justification getZJustification()
        {
            // RBS_OFFSET_TYPE codes read here are 2 top, 0 centre and 1 bottom; any other code
            // reads as centre.
            int justification = pipe.get_Parameter(BuiltInParameter.RBS_OFFSET_TYPE).AsInteger();
            switch (justification)
            {
                case 2: return Z_Justification.Z_TOP;
                case 0: return Z_Justification.Z_CENTRE;
                case 1: return Z_Justification.Z_BOTTOM; 
                default:return Z_Justification.Z_CENTRE;
            }
        }

        protected override void setZJustification(Z_Justification justification)
        {
            switch (justification)
            {
                // Writes the same codes that getZJustification reads, with Z_CENTRE and any other
                // value writing 0.
                case Z_Justification.Z_TOP: { pipe.get_Parameter(BuiltInParameter.RBS_OFFSET_TYPE).Set(2); break; }
                case Z_Justification.Z_BOTTOM: { pipe.get_Parameter(BuiltInParameter.RBS_OFFSET_TYPE).Set(1); break; }
                //no need for centre since we just keep the xyz the same for revit, and that is by default centralized
                default: { pipe.get_Parameter(BuiltInParameter.RBS_OFFSET_TYPE).Set(0); break; }
            }
        }
    }
}
