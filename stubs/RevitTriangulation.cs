// Stand-in for the Revit API: the triangulation behind a topography surface's mesh, handed on
// to NetTopologySuite's Delaunay builder.
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;

namespace Autodesk.Revit.DB.Architecture
{
    internal static class Triangulation
    {
        /// <summary>
        /// Triangles index the points as given; points sharing a plan position share the first index.
        /// </summary>
        internal static Mesh Delaunay(List<XYZ> points)
        {
            Dictionary<Coordinate, uint> index = indexPoints(points);
            DelaunayTriangulationBuilder builder = new DelaunayTriangulationBuilder();
            builder.SetSites(index.Keys.ToList());
            Geometry triangles = builder.GetTriangles(new GeometryFactory());

            List<MeshTriangle> result = new List<MeshTriangle>();
            for (int i = 0; i < triangles.NumGeometries; i++)
            {
                Coordinate[] c = triangles.GetGeometryN(i).Coordinates;
                result.Add(new MeshTriangle(index[c[0]], index[c[1]], index[c[2]]));
            }
            return new Mesh(result);
        }

        internal static IList<XYZ> Hull(List<XYZ> points)
        {
            Dictionary<Coordinate, uint> index = indexPoints(points);
            Coordinate[] hull = new ConvexHull(index.Keys.ToArray(), new GeometryFactory()).GetConvexHull().Coordinates;
            return hull.Distinct().Select(c => points[(int)index[c]]).ToList();
        }

        private static Dictionary<Coordinate, uint> indexPoints(List<XYZ> points)
        {
            Dictionary<Coordinate, uint> index = new Dictionary<Coordinate, uint>();
            for (int i = 0; i < points.Count; i++)
            {
                Coordinate c = new Coordinate(points[i].X, points[i].Y);
                if (!index.ContainsKey(c))
                    index[c] = (uint)i;
            }
            return index;
        }
    }
}
