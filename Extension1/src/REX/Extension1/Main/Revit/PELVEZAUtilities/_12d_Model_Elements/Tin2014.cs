/*
 * Builds a Revit topography surface from vertices, and reads back its points, boundary points and
 * mesh triangles as Triangle objects. validateMeshTriangles compares the surface's mesh with the
 * triangle list in an XML node. It converts the XML's one-based indexes to zero-based so they line
 * up with the mesh indexes.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Xml;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Architecture;

namespace REX.Extension1.Main.Revit.PELVEZAUtilities._12d_Model_Elements
{
    public class Tin2014
    {
        private TopographySurface surface;

        public static IList<XYZ> getPoints(TopographySurface s)
        {
            return s.GetPoints();
        }

        public Tin2014(Document doc, List<XYZ> nVertices, string name, XmlNode tinNode, XmlNamespaceManager nsmgr)
        {
            // Only nVertices is used to build the surface; name, tinNode and nsmgr are not read
            // here.
            this.surface = TopographySurface.Create(doc, nVertices);
        }

        /// <summary>
        /// Get elementid for the topography
        /// </summary>
        public ElementId Id
        {
            get { return this.surface.Id; }
        }


        /// <summary>
        /// Get element for this tin
        /// </summary>
        public Element Element
        {
            get { return surface; }
        }

        /// <summary>
        /// Validates that every triangle of the mesh is one of the XML's triangles: 1 when all
        /// are, 0 when one is not, -1 without a mesh
        /// </summary>
        public int validateMeshTriangles(Document doc, XmlNode tinNode, XmlNamespaceManager nsmgr)
        {
            // Expects a triangles child holding t children under the ns prefix. If the triangles
            // node is missing, SelectSingleNode returns null and the chained call throws.
            XmlNodeList nlTriangles = tinNode.SelectSingleNode("ns:triangles", nsmgr).SelectNodes("ns:t", nsmgr);
            Mesh mesh = PELVEZAUtilities.getMesh(doc, this.surface);

            List<Triangle> xmlTriangles = new List<Triangle>();

            //no mesh... hmm.. bad
            if (mesh == null)
                return -1;

            foreach (XmlNode tri in nlTriangles)
            {
                xmlTriangles.Add(new Triangle(tri, true));
            }

            for (int i = 0; i < mesh.NumTriangles; i++)
            {
                Triangle tri = new Triangle(mesh.get_Triangle(i));

                // Triangle.Equals ignores vertex order, so a mesh triangle 4,0,7 matches an XML
                // entry 1 5 8 after the one-based shift. Each mesh triangle scans the whole XML
                // list.
                if (!xmlTriangles.Any(t => t.Equals(tri)))
                    return 0;
            }

            return 1;

        }

        public XYZ getPoint(int index)
        {
            // ElementAt throws ArgumentOutOfRangeException when index is outside the point list.
            return this.surface.GetPoints().ElementAt(index);
        }

        public IList<XYZ> getPoints()
        {
            return this.surface.GetPoints();
        }

        public IList<XYZ> getBoundaryPoints()
        {
            return this.surface.GetBoundaryPoints();
        }

        /// <summary>
        /// Return the triangles of this surface as a list of Triangles
        /// </summary>
        public List<Triangle> getTriangles(Document doc = null, bool regenerateDoc = false)
        {
            // Regenerating first brings the geometry up to date with pending changes; it happens
            // only when both a document and the flag are given.
            if (regenerateDoc && doc != null)
                doc.Regenerate();

            List<Triangle> triangles = new List<Triangle>();

            // First throws InvalidOperationException if the geometry holds no Mesh.
            Mesh mesh = this.surface.get_Geometry(new Options()).First(q => q is Mesh) as Mesh;

            for (int i = 0; i < mesh.NumTriangles; i++)
            {
                triangles.Add(new Triangle(mesh.get_Triangle(i)));
            }

            return triangles;
        }
    }
}
