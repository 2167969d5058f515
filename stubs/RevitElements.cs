// Stand-in for the Revit API: elements, their parameters, categories and shared parameter
// bindings, element creation (Autodesk.Revit.Creation) and the element kinds the add-in makes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public enum StorageType { None, Integer, Double, String, ElementId }

    public enum BuiltInParameter { INVALID, RBS_PIPE_DIAMETER_PARAM, RBS_OFFSET_TYPE }

    public enum BuiltInCategory { OST_GenericModel, OST_PipeCurves, OST_Topography }

    public enum ParameterType { Text, Integer, Number, Length, YesNo }

    public class Parameter
    {
        private readonly Element owner;
        private object value;

        internal Parameter(Element owner, string name, StorageType storageType, BuiltInParameter builtIn = BuiltInParameter.INVALID)
        {
            this.owner = owner;
            Name = name;
            StorageType = storageType;
            BuiltIn = builtIn;
        }

        internal string Name { get; private set; }
        internal BuiltInParameter BuiltIn { get; private set; }
        public StorageType StorageType { get; private set; }

        public double AsDouble() { return value is double ? (double)value : 0; }
        public int AsInteger() { return value is int ? (int)value : 0; }
        public string AsString() { return value as string; }

        public bool Set(double v) { return store(StorageType.Double, v); }
        public bool Set(int v) { return store(StorageType.Integer, v); }
        public bool Set(string v) { return store(StorageType.String, v); }

        /// <summary>
        /// Takes the value as text in the parameter's own storage.
        /// </summary>
        public bool SetValueString(string text)
        {
            double d;
            if (StorageType == StorageType.String)
                return Set(text);
            // The text is read as a plain number in the current culture with no unit, while Revit
            // reads it as a value in the project's display units, such as "100 mm".
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
                return false;
            return StorageType == StorageType.Integer ? Set((int)Math.Round(d)) : Set(d);
        }

        private bool store(StorageType type, object v)
        {
            owner.Document.checkModifiable();
            if (type != StorageType)
                return false;
            value = v;
            return true;
        }
    }

    public abstract class Definition
    {
        public string Name { get; protected set; }
    }

    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string name, Guid guid, ParameterType type)
        {
            Name = name;
            GUID = guid;
            ParameterType = type;
        }

        public Guid GUID { get; private set; }
        public ParameterType ParameterType { get; private set; }

        internal StorageType StorageType
        {
            get
            {
                switch (ParameterType)
                {
                    case ParameterType.Text: return StorageType.String;
                    case ParameterType.Integer:
                    case ParameterType.YesNo: return StorageType.Integer;
                    default: return StorageType.Double;
                }
            }
        }
    }

    public class Definitions : List<Definition>
    {
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(string name)
        {
            Name = name;
            Definitions = new Definitions();
        }

        public string Name { get; private set; }
        public Definitions Definitions { get; private set; }
    }

    public class DefinitionGroups : List<DefinitionGroup>
    {
    }

    public class DefinitionFile
    {
        internal DefinitionFile()
        {
            Groups = new DefinitionGroups();
        }

        public DefinitionGroups Groups { get; private set; }
    }

    public class Category
    {
        internal Category(BuiltInCategory id)
        {
            BuiltInCategory = id;
        }

        internal BuiltInCategory BuiltInCategory { get; private set; }
    }

    public class Categories
    {
        private readonly Dictionary<BuiltInCategory, Category> items = new Dictionary<BuiltInCategory, Category>();

        public Category get_Item(BuiltInCategory id)
        {
            Category c;
            if (!items.TryGetValue(id, out c))
                items[id] = c = new Category(id);
            return c;
        }
    }

    public class Settings
    {
        internal Settings()
        {
            Categories = new Categories();
        }

        public Categories Categories { get; private set; }
    }

    public class CategorySet
    {
        private readonly HashSet<Category> items = new HashSet<Category>();

        public bool Insert(Category c) { return items.Add(c); }
        public bool Contains(Category c) { return items.Contains(c); }
    }

    public abstract class Binding
    {
    }

    public class InstanceBinding : Binding
    {
        internal InstanceBinding(CategorySet categories)
        {
            Categories = categories;
        }

        public CategorySet Categories { get; private set; }
    }

    /// <summary>
    /// The document's shared parameter bindings. A definition already bound (same GUID) is not
    /// bound again.
    /// </summary>
    public class BindingMap
    {
        private readonly List<KeyValuePair<ExternalDefinition, InstanceBinding>> items = new List<KeyValuePair<ExternalDefinition, InstanceBinding>>();

        public bool Insert(Definition definition, Binding binding)
        {
            ExternalDefinition def = definition as ExternalDefinition;
            InstanceBinding b = binding as InstanceBinding;
            if (def == null || b == null || items.Any(i => i.Key.GUID == def.GUID))
                return false;
            items.Add(new KeyValuePair<ExternalDefinition, InstanceBinding>(def, b));
            return true;
        }

        internal ExternalDefinition find(string name, Category category)
        {
            return items.Where(i => i.Key.Name == name && category != null && i.Value.Categories.Contains(category)).Select(i => i.Key).FirstOrDefault();
        }
    }

    public class Element
    {
        private readonly List<Parameter> parameters = new List<Parameter>();

        protected Element(Document doc, BuiltInCategory? category = null)
        {
            Document = doc;
            if (category.HasValue)
                Category = doc.Settings.Categories.get_Item(category.Value);
            doc.add(this);
        }

        public ElementId Id { get; internal set; }
        public Document Document { get; private set; }
        public virtual string Name { get; protected set; }
        public Category Category { get; protected set; }
        public Location Location { get; protected set; }

        /// <summary>
        /// The element's own parameters first, then a shared parameter bound to its category.
        /// </summary>
        public Parameter get_Parameter(string name)
        {
            Parameter p = parameters.FirstOrDefault(q => q.Name == name);
            if (p != null)
                return p;
            ExternalDefinition def = Document.ParameterBindings.find(name, Category);
            return def == null ? null : addParameter(name, def.StorageType);
        }

        public Parameter get_Parameter(BuiltInParameter id)
        {
            return parameters.FirstOrDefault(q => q.BuiltIn == id && id != BuiltInParameter.INVALID);
        }

        public virtual GeometryElement get_Geometry(Options options)
        {
            return null;
        }

        protected Parameter addParameter(string name, StorageType type, BuiltInParameter id = BuiltInParameter.INVALID)
        {
            Parameter p = new Parameter(this, name, type, id);
            parameters.Add(p);
            return p;
        }
    }

    public class Level : Element
    {
        internal Level(Document doc, double elevation) : base(doc)
        {
            Elevation = elevation;
        }

        public double Elevation { get; private set; }
    }

    public class Family : Element
    {
        internal Family(Document doc, string name) : base(doc)
        {
            Name = name;
        }
    }

    public class FamilySymbol : Element
    {
        internal FamilySymbol(Document doc, Family family) : base(doc)
        {
            Name = family.Name;
        }
    }

    /// <summary>
    /// Placed at a point, or along a curve as a beam. The blank families are generic models; a
    /// beam gets the framing justification parameters.
    /// </summary>
    public class FamilyInstance : Element
    {
        internal FamilyInstance(Document doc, FamilySymbol symbol, Location location, StructuralType type) : base(doc, BuiltInCategory.OST_GenericModel)
        {
            Symbol = symbol;
            Name = symbol.Name;
            Location = location;
            if (type == StructuralType.Beam)
            {
                addParameter("y Justification", StorageType.Integer);
                addParameter("z Justification", StorageType.Integer);
            }
        }

        public FamilySymbol Symbol { get; private set; }
    }

    public class SketchPlane : Element
    {
        private SketchPlane(Document doc) : base(doc)
        {
        }

        public static SketchPlane Create(Document doc, Plane plane)
        {
            // The plane is ignored and the sketch plane keeps no geometry, unlike Revit's, which
            // lies on the given plane.
            return new SketchPlane(doc);
        }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural, Beam }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipeType : Element
    {
        private PipeType(Document doc, string name) : base(doc)
        {
            Name = name;
        }

        /// <summary>
        /// Host side: a project template brings its pipe types; the stand-in's host makes them here.
        /// </summary>
        public static PipeType Create(Document doc, string name)
        {
            return new PipeType(doc, name);
        }
    }

    public class Pipe : Element
    {
        internal Pipe(Document doc, XYZ start, XYZ end, PipeType type) : base(doc, BuiltInCategory.OST_PipeCurves)
        {
            Location = new LocationCurve { Curve = Line.CreateBound(start, end) };
            addParameter("Diameter", StorageType.Double, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
            addParameter("Vertical Justification", StorageType.Integer, BuiltInParameter.RBS_OFFSET_TYPE);
        }
    }
}

namespace Autodesk.Revit.DB
{
    using Autodesk.Revit.DB.Architecture;

    /// <summary>
    /// A topography surface keeps its points and a Delaunay triangulation of them in plan as its mesh.
    /// </summary>
    public class TopographySurface : Element
    {
        private readonly List<XYZ> points;
        private readonly Mesh mesh;

        private TopographySurface(Document doc, IList<XYZ> points) : base(doc, BuiltInCategory.OST_Topography)
        {
            this.points = points.ToList();
            mesh = Triangulation.Delaunay(this.points);
        }

        /// <summary>
        /// Revit needs three or more distinct points.
        /// </summary>
        public static TopographySurface Create(Document doc, IList<XYZ> points)
        {
            if (points == null || points.Select(p => Tuple.Create(p.X, p.Y)).Distinct().Count() < 3)
                throw new Exceptions.ArgumentException("A topography surface needs three or more distinct points.");
            return new TopographySurface(doc, points);
        }

        public IList<XYZ> GetPoints()
        {
            return points.ToList();
        }

        public IList<XYZ> GetBoundaryPoints()
        {
            return Triangulation.Hull(points);
        }

        public override GeometryElement get_Geometry(Options options)
        {
            return new GeometryElement(mesh);
        }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class SiteSubRegion : Element
    {
        private SiteSubRegion(Document doc, ElementId hostId) : base(doc, BuiltInCategory.OST_Topography)
        {
            HostId = hostId;
        }

        public static SiteSubRegion Create(Document doc, IList<CurveLoop> curveLoops, ElementId hostTopoSurfaceId)
        {
            // The curve loops are not kept and the host id is not checked to name a topography
            // surface; Revit shapes the subregion from the loops on that host surface.
            return new SiteSubRegion(doc, hostTopoSurfaceId);
        }

        public ElementId HostId { get; private set; }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class Document
    {
        private readonly DB.Document doc;

        internal Document(DB.Document doc)
        {
            this.doc = doc;
        }

        public FamilyInstance NewFamilyInstance(Curve curve, FamilySymbol symbol, Level level, StructuralType structuralType)
        {
            // The level is not used and the curve is not checked; Revit places the instance with
            // the given level as its reference level.
            return new FamilyInstance(doc, symbol, new LocationCurve { Curve = curve }, structuralType);
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType)
        {
            return new FamilyInstance(doc, symbol, new LocationPoint { Point = location }, structuralType);
        }

        public Pipe NewPipe(XYZ startPoint, XYZ endPoint, PipeType pipeType)
        {
            // The pipe type is passed on but never stored, so the pipe has no type; a Revit pipe
            // takes the given type.
            return new Pipe(doc, startPoint, endPoint, pipeType);
        }

        public Level NewLevel(double elevation)
        {
            return new Level(doc, elevation);
        }
    }

    public class Application
    {
        public CategorySet NewCategorySet()
        {
            return new CategorySet();
        }

        public InstanceBinding NewInstanceBinding(CategorySet categories)
        {
            return new InstanceBinding(categories);
        }
    }
}
