/*
 * Represents a triangle by three vertex indexes and compares triangles without regard to vertex
 * order. A triangle can be built from plain indexes, from the space-separated text of an XML node,
 * or from a Revit MeshTriangle. Tin2014 builds both XML and mesh triangles and matches them with
 * Equals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Autodesk.Revit.DB;

namespace REX.Extension1.Main.Revit.PELVEZAUtilities._12d_Model_Elements
{
    public class Triangle
    {
        //it is a triangle. 3 points
        public uint pnt1 { get;set;}
        public uint pnt2 { get;set;}
        public uint pnt3 { get;set;}

        public Triangle(uint nPnt1 = 0, uint nPnt2 = 0, uint nPnt3 = 0)
        {
            this.pnt1 = nPnt1;
            this.pnt2 = nPnt2;
            this.pnt3 = nPnt3;
        }

        public Triangle (XmlNode triNode, bool convertToZeroBasedIndexes = false)
        {
                // InnerText is split on single spaces and the first three tokens are used. A
                // doubled space yields an empty token, which makes Convert.ToUInt32 throw
                // FormatException; fewer than three tokens throws IndexOutOfRangeException.
                uint p1 = Convert.ToUInt32(triNode.InnerText.Split(' ')[0].Trim().ToLower());
                uint p2 = Convert.ToUInt32(triNode.InnerText.Split(' ')[1].Trim().ToLower());
                uint p3 = Convert.ToUInt32(triNode.InnerText.Split(' ')[2].Trim().ToLower());

                // Example: the text 1 5 9 gives 0, 4, 8 when converting. The subtraction is on
                // uint, so an index of 0 wraps to uint.MaxValue in an unchecked context.
                this.pnt1 = convertToZeroBasedIndexes ? p1 - 1 : p1;
                this.pnt2 = convertToZeroBasedIndexes ? p2 - 1 : p2;
                this.pnt3 = convertToZeroBasedIndexes ? p3 - 1 : p3;
        }

        public Triangle(MeshTriangle tri)
        {
            this.pnt1 = tri.get_Index(0);
            this.pnt2 = tri.get_Index(1);
            this.pnt3 = tri.get_Index(2);
        }

        public override string ToString()
        {
            return string.Format("{0},{1},{2}", this.pnt1, this.pnt2, this.pnt3);
        }

        /// <summary>
        /// Order-free match: each of t's indexes must appear among this triangle's, so 1,2,3 equals
        /// 3,1,2. This is an overload, not an override of object.Equals, so it applies only where
        /// it is called directly.
        /// </summary>
        public bool Equals(Triangle t)
        {
            List<uint> list = new List<uint>();
            list.Add(this.pnt1);
            list.Add(this.pnt2);
            list.Add(this.pnt3);

            return list.Contains(t.pnt1) && list.Contains(t.pnt2) && list.Contains(t.pnt3);
        }

        /// <summary>
        /// Hashes the argument t, not this instance, combining its indexes in order with the 17 and
        /// 23 multiply-add, so 1,2,3 and 3,2,1 hash differently.
        /// </summary>
        public int GetHashCode(Triangle t)
        {
            int hash = 17;
            hash = hash * 23 + t.pnt1.GetHashCode();
            hash = hash * 23 + t.pnt2.GetHashCode();
            hash = hash * 23 + t.pnt3.GetHashCode();
            return hash;
        }

        /// <summary>
        /// Does this triangle contain this vertex number in its list
        /// </summary>
        public bool contains(uint n)
        {
            if(this.pnt1.Equals(n) || this.pnt2.Equals(n) || this.pnt3.Equals(n))
                return true;

            return false;
        }

        /// <summary>
        /// Does this triangle contain these 2 points
        /// </summary>
        public bool contains(uint p1, uint p2)
        {
            List<uint> list = new List<uint>();
            list.Add(this.pnt1);
            list.Add(this.pnt2);
            list.Add(this.pnt3);

            // True when both indexes are vertices of this triangle.
            return list.Contains(p1) && list.Contains(p2);
        }

        /// <summary>
        /// Returns the two other indexes in stored order, matching the first vertex equal to pnt,
        /// or null when pnt is not a vertex.
        /// </summary>
        public uint[] getOtherPoints(uint pnt)
        {
            uint[] v = new uint[2];

            if (this.pnt1.Equals(pnt))
            {
                v[0] = this.pnt2;
                v[1] = this.pnt3;
                return v;
            }
            else if(this.pnt2.Equals(pnt))
            {
                v[0] = this.pnt1;
                v[1] = this.pnt3;
                return v;
            }
            else if (this.pnt3.Equals(pnt))
            {
                v[0] = this.pnt1;
                v[1] = this.pnt2;
                return v;
            }

            return null;
        }
    }
}
