using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace REX.Extension1.Main.Revit.PELVEZAUtilities._12d_Model_Elements
{
    public class XYZElement
    {
        /// <summary>
        /// Points closer than 1/32 inch (in feet), Revit's shortest curve, are one point.
        /// </summary>
        public static readonly double POINT_TOLERANCE = 1.0 / 384;

        /// <summary>
        /// Equal within POINT_TOLERANCE. Points that are equal must share a hash, and nearby points
        /// can fall either side of any grid, so every point has the same hash.
        /// </summary>
        public class XYZEqualityComparer : IEqualityComparer<XYZ>
        {
            public bool Equals(XYZ a, XYZ b)
            {
                return a.DistanceTo(b) <= POINT_TOLERANCE;
            }

            public int GetHashCode(XYZ p)
            {
                return 0;
            }
        }
    }
}
