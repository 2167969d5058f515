// Stand-in for the Revit API (Autodesk.Revit.DB): geometry values, the in-memory document,
// its elements and transactions. Revit itself is a host program and is not rebuilt; only the
// members that the add-in calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);
        public static readonly XYZ BasisZ = new XYZ(0, 0, 1);

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        public double DistanceTo(XYZ p)
        {
            return (this - p).GetLength();
        }

        public double GetLength()
        {
            return Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        public static XYZ operator +(XYZ a, XYZ b) { return new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static XYZ operator -(XYZ a, XYZ b) { return new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static XYZ operator *(XYZ a, double d) { return new XYZ(a.X * d, a.Y * d, a.Z * d); }

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2})", X.ToString("R"), Y.ToString("R"), Z.ToString("R"));
        }
    }

    public class ElementId
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(int id)
        {
            IntegerValue = id;
        }

        public int IntegerValue { get; private set; }

        public override bool Equals(object obj)
        {
            ElementId other = obj as ElementId;
            return other != null && other.IntegerValue == IntegerValue;
        }

        public override int GetHashCode()
        {
            return IntegerValue;
        }

        public override string ToString()
        {
            return IntegerValue.ToString();
        }
    }

    /// <summary>
    /// A rotation and a translation: OfPoint gives Rotation * p + Origin.
    /// </summary>
    public class Transform
    {
        private readonly double[,] m = { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
        private XYZ origin = XYZ.Zero;

        public static Transform CreateTranslation(XYZ v)
        {
            return new Transform { origin = v };
        }

        /// <summary>
        /// Rotates by angle radians, counter-clockwise seen down the axis, about a line through point.
        /// </summary>
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ point)
        {
            Transform t = new Transform();
            XYZ u = axis * (1 / axis.GetLength());
            double c = Math.Cos(angle), s = Math.Sin(angle), k = 1 - c;
            double[] a = { u.X, u.Y, u.Z };
            double[,] cross = { { 0, -u.Z, u.Y }, { u.Z, 0, -u.X }, { -u.Y, u.X, 0 } };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    t.m[i, j] = (i == j ? c : 0) + k * a[i] * a[j] + s * cross[i, j];
            // Rotating about point p: R(x - p) + p, so the origin is p - R p.
            t.origin = point - t.rotate(point);
            return t;
        }

        private XYZ rotate(XYZ p)
        {
            return new XYZ(m[0, 0] * p.X + m[0, 1] * p.Y + m[0, 2] * p.Z,
                           m[1, 0] * p.X + m[1, 1] * p.Y + m[1, 2] * p.Z,
                           m[2, 0] * p.X + m[2, 1] * p.Y + m[2, 2] * p.Z);
        }

        public XYZ OfPoint(XYZ p)
        {
            return rotate(p) + origin;
        }
    }

    public abstract class Curve
    {
        protected XYZ[] ends;

        public XYZ GetEndPoint(int index)
        {
            return ends[index];
        }
    }

    public class Line : Curve
    {
        public static Line CreateBound(XYZ start, XYZ end)
        {
            // The two points are not checked here, so a line of any length is made; Revit's
            // Line.CreateBound throws when the points are closer than the short curve tolerance.
            return new Line { ends = new[] { start, end } };
        }
    }

    public class Plane
    {
    }

    public class CurveLoop
    {
    }

    public abstract class Location
    {
    }

    public class LocationPoint : Location
    {
        public XYZ Point { get; internal set; }
    }

    public class LocationCurve : Location
    {
        public Curve Curve { get; internal set; }
    }

    public class Options
    {
    }

    public abstract class GeometryObject
    {
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> objects;

        internal GeometryElement(params GeometryObject[] objects)
        {
            this.objects = objects.ToList();
        }

        public IEnumerator<GeometryObject> GetEnumerator() { return objects.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class MeshTriangle
    {
        private readonly uint[] indexes;

        internal MeshTriangle(uint a, uint b, uint c)
        {
            indexes = new[] { a, b, c };
        }

        public uint get_Index(int i)
        {
            return indexes[i];
        }
    }

    public class Mesh : GeometryObject
    {
        private readonly List<MeshTriangle> triangles;

        internal Mesh(List<MeshTriangle> triangles)
        {
            this.triangles = triangles;
        }

        public int NumTriangles
        {
            get { return triangles.Count; }
        }

        public MeshTriangle get_Triangle(int i)
        {
            return triangles[i];
        }
    }

    public enum UnitSystem { Imperial, Metric }

    /// <summary>
    /// The in-memory project. Elements get ids in creation order; changes need an open transaction.
    /// </summary>
    public class Document
    {
        private readonly Dictionary<int, Element> elements = new Dictionary<int, Element>();
        private int nextId = 1;
        internal Transaction openTransaction;

        internal Document(ApplicationServices.Application app)
        {
            Application = app;
            Create = new Creation.Document(this);
            Settings = new Settings();
            ParameterBindings = new BindingMap();
            ActiveProjectLocation = new ProjectLocation();
        }

        public ApplicationServices.Application Application { get; private set; }
        public Creation.Document Create { get; private set; }
        public Settings Settings { get; private set; }
        public BindingMap ParameterBindings { get; private set; }
        public ProjectLocation ActiveProjectLocation { get; private set; }

        public bool IsModifiable
        {
            get { return openTransaction != null; }
        }

        public Element GetElement(ElementId id)
        {
            Element e;
            // A null id gives null here, while Revit's GetElement throws ArgumentNullException for
            // a null id.
            return id != null && elements.TryGetValue(id.IntegerValue, out e) ? e : null;
        }

        /// <summary>
        /// Geometry is computed when an element is made, so there is nothing left to regenerate.
        /// </summary>
        public void Regenerate()
        {
        }

        /// <summary>
        /// Family files are blank placeholders: a family named after the file is loaded with one
        /// type of the same name. False when the file is missing or that family is already loaded.
        /// </summary>
        public bool LoadFamily(string filename, out Family family)
        {
            family = null;
            string name = Path.GetFileNameWithoutExtension(filename);
            if (!File.Exists(filename) || elements.Values.OfType<Family>().Any(f => f.Name == name))
                return false;
            family = new Family(this, name);
            new FamilySymbol(this, family);
            return true;
        }

        internal IEnumerable<Element> Elements
        {
            get { return elements.Values; }
        }

        internal int NextId
        {
            get { return nextId; }
        }

        internal void add(Element e)
        {
            checkModifiable();
            e.Id = new ElementId(nextId++);
            elements[e.Id.IntegerValue] = e;
        }

        internal void removeFrom(int firstId)
        {
            foreach (int id in elements.Keys.Where(k => k >= firstId).ToList())
                elements.Remove(id);
        }

        internal void checkModifiable()
        {
            if (!IsModifiable)
                throw new Exceptions.ModificationOutsideTransactionException("The document has no open transaction.");
        }
    }

    /// <summary>
    /// RollBack removes the elements made since Start; Dispose rolls back a transaction left open.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly Document doc;
        private int firstId;

        public Transaction(Document doc, string name)
        {
            this.doc = doc;
        }

        public void Start()
        {
            if (doc.openTransaction != null)
                throw new Exceptions.InvalidOperationException("Another transaction is already open.");
            doc.openTransaction = this;
            firstId = doc.NextId;
        }

        public void Commit()
        {
            doc.openTransaction = null;
        }

        public void RollBack()
        {
            // Only the elements made since Start are removed, so parameter values set on older
            // elements stay changed; a Revit rollback undoes every change made in the transaction.
            doc.removeFrom(firstId);
            doc.openTransaction = null;
        }

        public void Dispose()
        {
            if (doc.openTransaction == this)
                RollBack();
        }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> items;

        public FilteredElementCollector(Document doc)
        {
            items = doc.Elements;
        }

        public FilteredElementCollector OfClass(Type type)
        {
            items = items.Where(type.IsInstanceOfType);
            return this;
        }

        /// <summary>
        /// Iterating with no filter applied lists every element here, while Revit's collector
        /// throws when it is iterated before any filter is applied.
        /// </summary>
        public IEnumerator<Element> GetEnumerator() { return items.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// Offsets in feet of the project's shared coordinates from its internal origin. The location
    /// hands out a copy: what is set on it is kept only once it is set back on the location.
    /// </summary>
    public class ProjectPosition
    {
        public double EastWest { get; set; }
        public double NorthSouth { get; set; }
        public double Elevation { get; set; }
    }

    public class ProjectLocation
    {
        private ProjectPosition position = new ProjectPosition();

        public ProjectPosition get_ProjectPosition(XYZ point)
        {
            // The point is ignored, so every point gets the same offsets; Revit reports the
            // position at the given point.
            return copy(position);
        }

        public void set_ProjectPosition(XYZ point, ProjectPosition value)
        {
            position = copy(value);
        }

        private static ProjectPosition copy(ProjectPosition p)
        {
            return new ProjectPosition { EastWest = p.EastWest, NorthSouth = p.NorthSouth, Elevation = p.Elevation };
        }
    }
}
