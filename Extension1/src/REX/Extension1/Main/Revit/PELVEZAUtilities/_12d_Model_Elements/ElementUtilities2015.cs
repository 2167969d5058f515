/*
 * Static wrappers over Revit 2015 API calls for bound lines, translations, rotations, sketch
 * planes and location-curve end points. PELVEZAPipe2013 builds its beam curve through createLine.
 */
using Autodesk.Revit.DB;

namespace REX.Extension1.Main.Revit.PELVEZAUtilities._12d_Model_Elements
{
    /// <summary>
    /// Revit version specific code should go here
    /// </summary>
    public class ElementUtilities2015
    {
        public static readonly string REVIT_VERSION = "2015";

        /// <summary>
        /// The doc argument is not used; the line is built from the two points alone.
        /// </summary>
        public static Line createLine(Document doc, XYZ strt, XYZ end)
        {
            return Line.CreateBound(strt, end);
        }

        public static Line createLineBound(Document doc, XYZ strt, XYZ end)
        {
            return createLine(doc, strt, end);
        }

        public static Transform getTranslation(XYZ pnt)
        {
            return Transform.CreateTranslation(pnt);
        }

        /// <summary>
        /// Revit takes axis, angle and origin in that order: basis is the rotation axis and pnt the
        /// point it passes through.
        /// </summary>
        public static Transform getRotation(XYZ pnt, XYZ basis, double angleRadians)
        {
            return Transform.CreateRotationAtPoint(basis, angleRadians, pnt);
        }

        public static SketchPlane createSketchPlane(Document doc, Plane plane)
        {
            return SketchPlane.Create(doc, plane);
        }

        /// <summary>
        /// End point index 0 is the curve's start and index 1 its end.
        /// </summary>
        public static XYZ getCurveStart(LocationCurve c)
        {
            return c.Curve.GetEndPoint(0);
        }

        public static XYZ getCurveEnd(LocationCurve c)
        {
            return c.Curve.GetEndPoint(1);
        }
    }
}
