using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Xml;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using REX.Extension1.Main.Revit.PELVEZAUtilities._12d_Model_Elements;

namespace REX.Extension1.Main.Revit.PELVEZAUtilities
{
    /// <summary>
    /// Imports 12d Model XML files: drainage strings become pits, pipes, culverts and channels,
    /// super strings pipes, culverts and vertices, and TINs topography surfaces. A point in the file
    /// (metres) is placed at R(project rotation) . (feet(point) - base point), where the base point
    /// is the one the file states, else the project position.
    /// </summary>
    public class PELVEZAUtilities
    {
        public static readonly string DRAINAGE_ROUND_PIT_SYMBOL_NAME = "Drainage_Round_Pit";
        public static readonly string DRAINAGE_SQUARE_PIT_SYMBOL_NAME = "Drainage_Square_Pit";
        public static readonly string DRAINAGE_PIPE_SYMBOL_NAME = "Drainage_Pipe";
        public static readonly string DRAINAGE_CULVERT_SYMBOL_NAME = "Drainage_Culvert";
        public static readonly string DRAINAGE_CHANNEL_SYMBOL_NAME = "Drainage_Channel";
        public static readonly string VERTEX_SYMBOL_NAME = "Vertex";

        public static readonly string CONFIG_PATH = "C:/ProgramData/PELVEZA/Config/12d_Model_to_Revit/";
        public static readonly string FAMILY_PATH = CONFIG_PATH + "Families/";
        public static readonly string SHARED_PARAMETERS_FILE = CONFIG_PATH + "RevitParameters.txt";
        public static readonly string SHARED_PARAMETERS_GROUP = "12d Model";

        //Revit keeps elements within 20 miles of its internal origin (feet)
        public static readonly double MAX_DISTANCE_FROM_ORIGIN = 20 * 5280;

        //The pit families' own offsets: a round pit's depth excludes 0.164 ft and its top and bottom
        //walls, a square pit's excludes 0.1 m
        public static readonly double ROUND_PIT_DEPTH_OFFSET = 0.164;
        public static readonly double SQUARE_PIT_DEPTH_OFFSET = MetricConversion.ConvertMetresToFeet(0.1);

        //most vertices made from one file
        public static int MAX_VERTEX_IMPORT = 250;

        /// <summary>
        /// The family type whose pipes are made as native Revit pipes (see PELVEZAPipe.create).
        /// </summary>
        public static FamilySymbol RoundPipeSymbol { get; private set; }

        /// <summary>
        /// Every parameter the import writes and its shared parameter type. Levels, chainages and
        /// hydraulic values stay as 12d gives them; sizes are lengths.
        /// </summary>
        private static readonly string[][] SHARED_PARAMETERS =
        {
            new[] { "Name", "TEXT" }, new[] { "Type", "TEXT" }, new[] { "Road Name", "TEXT" }, new[] { "Con Point Mode", "TEXT" },
            new[] { "Colour", "TEXT" }, new[] { "IP", "INTEGER" }, new[] { "Floating", "YESNO" },
            new[] { "Road Chainage", "NUMBER" }, new[] { "Chainage", "NUMBER" }, new[] { "Sump Level", "NUMBER" },
            new[] { "HGL", "NUMBER" }, new[] { "Ratio", "NUMBER" }, new[] { "Angle", "NUMBER" }, new[] { "Nominal Diameter", "NUMBER" },
            new[] { "Upstream Level", "NUMBER" }, new[] { "Downstream Level", "NUMBER" }, new[] { "Upstream HGL", "NUMBER" },
            new[] { "Downstream HGL", "NUMBER" }, new[] { "Flow Velocity", "NUMBER" }, new[] { "Flow Volume", "NUMBER" },
            new[] { "Diameter", "LENGTH" }, new[] { "Length", "LENGTH" }, new[] { "Width", "LENGTH" }, new[] { "Top Width", "LENGTH" },
            new[] { "Height", "LENGTH" }, new[] { "Pit Depth", "LENGTH" }, new[] { "Thickness", "LENGTH" },
            new[] { "Thickness Top", "LENGTH" }, new[] { "Thickness Bottom", "LENGTH" }, new[] { "Thickness Back", "LENGTH" },
            new[] { "Thickness Left", "LENGTH" }, new[] { "Thickness Right", "LENGTH" },
            new[] { "N/S", "LENGTH" }, new[] { "E/W", "LENGTH" }, new[] { "Elevation", "LENGTH" }
        };

        private static readonly BuiltInCategory[] PARAMETER_CATEGORIES = { BuiltInCategory.OST_GenericModel, BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_Topography };

        //Parameter, 12d element and how its text is read: as text, a number, metres or yes/no
        private static readonly string[][] PIT_PARAMETERS =
        {
            new[] { "Name", "name", "text" }, new[] { "Type", "type", "text" }, new[] { "Road Name", "road_name", "text" },
            new[] { "Road Chainage", "road_chainage", "number" }, new[] { "Chainage", "chainage", "number" },
            new[] { "Sump Level", "sump_level", "number" }, new[] { "HGL", "hgl", "number" }, new[] { "Ratio", "ratio", "number" },
            new[] { "Con Point Mode", "connection_points", "text" }, new[] { "Floating", "floating", "yesno" },
            new[] { "Thickness Top", "thickness_top", "metres" }, new[] { "Thickness Bottom", "thickness_bottom", "metres" }
        };

        private static readonly string[][] ROUND_PIT_PARAMETERS =
        {
            new[] { "Diameter", "diameter", "metres" }, new[] { "Thickness", "thickness_top", "metres" }
        };

        private static readonly string[][] SQUARE_PIT_PARAMETERS =
        {
            new[] { "Length", "length", "metres" }, new[] { "Width", "width", "metres" }, new[] { "Angle", "bearing", "number" },
            new[] { "Thickness Back", "thickness_back", "metres" }, new[] { "Thickness Left", "thickness_left", "metres" },
            new[] { "Thickness Right", "thickness_right", "metres" }
        };

        private static readonly string[][] PIPE_PARAMETERS =
        {
            new[] { "Type", "type", "text" }, new[] { "Nominal Diameter", "nominal_diameter", "number" },
            new[] { "Thickness", "thickness", "metres" }, new[] { "Thickness Left", "thickness_left", "metres" },
            new[] { "Thickness Right", "thickness_right", "metres" }, new[] { "Thickness Bottom", "thickness_bottom", "metres" },
            new[] { "Upstream Level", "us_level", "number" }, new[] { "Downstream Level", "ds_level", "number" },
            new[] { "Upstream HGL", "us_hgl", "number" }, new[] { "Downstream HGL", "ds_hgl", "number" },
            new[] { "Flow Volume", "flow_volume", "number" }, new[] { "Flow Velocity", "flow_velocity", "number" },
            new[] { "Height", "height", "metres" }, new[] { "Width", "width", "metres" }, new[] { "Top Width", "top_width", "metres" }
        };

        private static double projectRotationDegrees = 0;

        //what the last import made, in creation order
        private static List<ElementId> pitIds = new List<ElementId>();
        private static List<ElementId> pipeIds = new List<ElementId>();
        private static List<ElementId> topographySurfaceIds = new List<ElementId>();
        private static List<ElementId> superVertexIds = new List<ElementId>();

        /// <summary>
        /// The families an import places, loaded for it.
        /// </summary>
        private class ImportSymbols
        {
            public FamilySymbol RoundPit, SquarePit, Culvert, Channel, Vertex;
        }

        #region Import

        /// <summary>
        /// Imports a 12d Model XML file into doc: its strings when importStrings, its TINs when
        /// importTins. Returns 1 when imported, -1 when the file is not .xml or .12dxml or does not
        /// exist, -2 when a family cannot be loaded, -3 when the shared parameters cannot be set up,
        /// -4 when it holds no string or TIN to import, -5 when its linear units are not metres and
        /// -6 when a string's point would lie beyond Revit's 20 mile limit, in which case nothing is
        /// made.
        /// </summary>
        public static int parseXMLFile(Document doc, string fileName, bool importStrings, bool importTins)
        {
            forgetImports();

            string extension = Path.GetExtension(fileName).ToLower();
            if ((extension != ".xml" && extension != ".12dxml") || !File.Exists(fileName))
                return -1;

            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            using (FileStream stream = File.OpenRead(fileName))
                xml.Load(stream);
            XmlNamespaceManager ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("ns", xml.DocumentElement.NamespaceURI);

            XmlNode linear = xml.SelectSingleNode("//ns:meta_data/ns:units//ns:linear", ns);
            string units = linear == null ? null : linear.InnerText.Trim().ToLower();
            if (units != "metre" && units != "meter")
                return -5;

            XmlNodeList strings = xml.SelectNodes("//ns:string_drainage | //ns:string_super | //ns:string_2d", ns);
            XmlNodeList tins = xml.SelectNodes("//ns:tin", ns);
            if ((importStrings ? strings.Count : 0) + (importTins ? tins.Count : 0) == 0)
                return -4;

            if (!setupSharedParameters(doc))
            {
                PELVEZAMessage("The shared parameter file " + SHARED_PARAMETERS_FILE + " could not be set up.");
                return -3;
            }

            XYZ basePoint = getBasePoint(doc, xml, ns);
            Level level = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.Elevation).FirstOrDefault();
            int skippedVertices = 0;

            using (Transaction t = new Transaction(doc, "Import 12d Model XML"))
            {
                t.Start();
                ImportSymbols symbols;
                if (!loadSymbols(doc, out symbols))
                {
                    t.RollBack();
                    return -2;
                }

                try
                {
                    if (importStrings)
                    {
                        foreach (XmlNode str in strings)
                            skippedVertices += importString(doc, str, basePoint, level, symbols);
                    }

                    if (importTins)
                    {
                        foreach (XmlNode tin in tins)
                            createTin(doc, null, tin, ns, topographySurfaceIds);
                    }
                }
                catch (InvalidPlacementException)
                {
                    t.RollBack();
                    forgetImports();
                    return -6;
                }
                t.Commit();
            }

            if (skippedVertices > 0)
                PELVEZAMessage(string.Format("{0} vertices were not imported: at most {1} are imported from one file.", skippedVertices, MAX_VERTEX_IMPORT));
            return 1;
        }

        private static void forgetImports()
        {
            pitIds = new List<ElementId>();
            pipeIds = new List<ElementId>();
            topographySurfaceIds = new List<ElementId>();
            superVertexIds = new List<ElementId>();
        }

        /// <summary>
        /// Makes a string's elements. A drainage string's pit i sits on vertex i; pipe i of any
        /// string runs from vertex i to vertex i + 1. Nothing is placed on a vertex that cannot be
        /// read. A super or 2d string with no pipe whose points are all one point becomes one vertex.
        /// Returns the number of vertices left out for MAX_VERTEX_IMPORT.
        /// </summary>
        private static int importString(Document doc, XmlNode str, XYZ basePoint, Level level, ImportSymbols symbols)
        {
            bool drainage = str.LocalName == "string_drainage";
            string zText = text(str, "z");
            double? constZ = zText == null ? (double?)null : toDouble(zText);
            List<XYZ> vertices = children(child(str, "data_3d")).Concat(children(child(str, "data_2d"))).Select(p => readPoint(p.InnerText, constZ)).ToList();
            List<XmlNode> pipes = children(child(str, "pipes"));

            if (drainage)
            {
                List<XmlNode> pits = children(child(str, "pits"));
                for (int i = 0; i < pits.Count && i < vertices.Count; i++)
                {
                    if (vertices[i] != null)
                        createPit(doc, pits[i], i, toInternal(vertices[i], basePoint), level, symbols);
                }
            }

            for (int i = 0; i < pipes.Count && i + 1 < vertices.Count; i++)
            {
                if (vertices[i] != null && vertices[i + 1] != null)
                    createPipe(doc, pipes[i], text(str, "name"), vertices[i], vertices[i + 1], drainage, basePoint, level, symbols);
            }

            List<XYZ> points = vertices.Where(v => v != null).ToList();
            XYZElement.XYZEqualityComparer comparer = new XYZElement.XYZEqualityComparer();
            if (drainage || pipes.Count > 0 || points.Count == 0 || !points.All(p => comparer.Equals(toFeet(p), toFeet(points[0]))))
                return 0;
            if (superVertexIds.Count >= MAX_VERTEX_IMPORT)
                return 1;

            XYZ world = points[0];
            FamilyInstance vertex = doc.Create.NewFamilyInstance(checkPlacement(toInternal(world, basePoint)), symbols.Vertex, level, StructuralType.NonStructural);
            setParameter(vertex, "N/S", MetricConversion.ConvertMetresToFeet(world.Y));
            setParameter(vertex, "E/W", MetricConversion.ConvertMetresToFeet(world.X));
            setParameter(vertex, "Elevation", MetricConversion.ConvertMetresToFeet(world.Z));
            superVertexIds.Add(vertex.Id);
            return 0;
        }

        /// <summary>
        /// A round or square pit at its vertex. IP is the vertex's index in the string.
        /// </summary>
        private static void createPit(Document doc, XmlNode pit, int ip, XYZ location, Level level, ImportSymbols symbols)
        {
            bool square = text(pit, "shape") == "square";
            FamilyInstance inst = doc.Create.NewFamilyInstance(checkPlacement(location), square ? symbols.SquarePit : symbols.RoundPit, level, StructuralType.NonStructural);
            setParameters(inst, pit, PIT_PARAMETERS);
            setParameters(inst, pit, square ? SQUARE_PIT_PARAMETERS : ROUND_PIT_PARAMETERS);
            setParameter(inst, "IP", ip);

            double depth = MetricConversion.ConvertMetresToFeet(number(pit, "depth"));
            if (square)
                depth -= SQUARE_PIT_DEPTH_OFFSET;
            else
                depth -= ROUND_PIT_DEPTH_OFFSET + MetricConversion.ConvertMetresToFeet(number(pit, "thickness_top") + number(pit, "thickness_bottom"));
            setParameter(inst, "Pit Depth", depth);
            pitIds.Add(inst.Id);
        }

        /// <summary>
        /// A round pipe, culvert or channel from one vertex to the next. A drainage pipe starts at
        /// its downstream level and ends at its upstream level, each raised by half its height; a
        /// super string's pipe takes the vertices' z, moved by its vertical justification. A pipe
        /// with no name of its own takes its string's.
        /// </summary>
        private static void createPipe(Document doc, XmlNode pipe, string stringName, XYZ from, XYZ to, bool drainage, XYZ basePoint, Level level, ImportSymbols symbols)
        {
            string shape = text(pipe, "shape") ?? "round";
            double height = number(pipe, shape == "round" ? "diameter" : "height");
            double width = shape == "round" ? height : number(pipe, "width");
            FamilySymbol symbol = shape == "round" ? RoundPipeSymbol : shape == "channel" ? symbols.Channel : symbols.Culvert;

            PELVEZAPipe.Z_Justification justification = PELVEZAPipe.Z_Justification.Z_CENTRE;
            if (drainage)
            {
                from = new XYZ(from.X, from.Y, number(pipe, "ds_level") + height / 2);
                to = new XYZ(to.X, to.Y, number(pipe, "us_level") + height / 2);
            }
            else if (text(pipe, "justification") == "invert")
                justification = PELVEZAPipe.Z_Justification.Z_BOTTOM;
            else if (text(pipe, "justification") == "obvert")
                justification = PELVEZAPipe.Z_Justification.Z_TOP;

            PELVEZAPipe p = PELVEZAPipe.create(doc, checkPlacement(toInternal(from, basePoint)), checkPlacement(toInternal(to, basePoint)),
                                               MetricConversion.ConvertMetresToFeet(width), level, symbol, justification);
            setParameter(p.Element, "Name", text(pipe, "name") ?? stringName);
            setParameters(p.Element, pipe, PIPE_PARAMETERS);
            pipeIds.Add(p.Id);
        }

        /// <summary>
        /// Makes a topography surface from a tin node: its points (when it lists triangles, only
        /// those they use) less duplicates and points closer than Revit allows, with its name and
        /// colour. The new surface is added to surfaceIds and selected in uidoc when given. Returns
        /// 1, or -1 when the node gives too few points for a surface.
        /// </summary>
        public static int createTin(Document doc, UIDocument uidoc, XmlNode tinNode, XmlNamespaceManager nsmgr, List<ElementId> surfaceIds)
        {
            XYZ basePoint = getBasePoint(doc, tinNode.OwnerDocument, nsmgr);
            List<XmlNode> pointNodes = children(child(tinNode, "points"));
            HashSet<uint> used = new HashSet<uint>(children(child(tinNode, "triangles")).Select(t => new Triangle(t, true)).SelectMany(t => new[] { t.pnt1, t.pnt2, t.pnt3 }));

            List<XYZ> points = new List<XYZ>();
            for (int i = 0; i < pointNodes.Count; i++)
            {
                XYZ p = readPoint(pointNodes[i].InnerText, null);
                if (p != null && (used.Count == 0 || used.Contains((uint)i)))
                    points.Add(toInternal(p, basePoint));
            }

            Tin2014 tin;
            try
            {
                tin = new Tin2014(doc, dropClosePoints(points, doc.Application.ShortCurveTolerance), text(tinNode, "name"), tinNode, nsmgr);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                return -1;
            }

            setParameter(tin.Element, "Name", text(tinNode, "name") ?? string.Empty);
            setParameter(tin.Element, "Colour", text(tinNode, "colour") ?? string.Empty);
            if (surfaceIds != null)
                surfaceIds.Add(tin.Id);
            if (uidoc != null)
                uidoc.Selection.SetElementIds(new List<ElementId> { tin.Id });
            return 1;
        }

        /// <summary>
        /// Keeps each point that lies at least tolerance (in plan) from every point kept before it.
        /// </summary>
        private static List<XYZ> dropClosePoints(List<XYZ> points, double tolerance)
        {
            Dictionary<Tuple<long, long>, List<XYZ>> cells = new Dictionary<Tuple<long, long>, List<XYZ>>();
            List<XYZ> kept = new List<XYZ>();
            foreach (XYZ p in points)
            {
                long cx = (long)Math.Floor(p.X / tolerance), cy = (long)Math.Floor(p.Y / tolerance);
                Tuple<long, long> key = Tuple.Create(cx, cy);
                bool close = false;
                for (long x = cx - 1; x <= cx + 1; x++)
                {
                    for (long y = cy - 1; y <= cy + 1; y++)
                    {
                        List<XYZ> cell;
                        if (cells.TryGetValue(Tuple.Create(x, y), out cell))
                            close = close || cell.Any(q => Math.Sqrt((p.X - q.X) * (p.X - q.X) + (p.Y - q.Y) * (p.Y - q.Y)) < tolerance);
                    }
                }
                if (close)
                    continue;

                kept.Add(p);
                if (!cells.ContainsKey(key))
                    cells[key] = new List<XYZ>();
                cells[key].Add(p);
            }
            return kept;
        }

        #endregion

        #region Families and parameters

        private static bool loadSymbols(Document doc, out ImportSymbols symbols)
        {
            symbols = new ImportSymbols();
            FamilySymbol roundPipe = null;
            bool loaded = loadRevitFamily(doc, FAMILY_PATH + DRAINAGE_ROUND_PIT_SYMBOL_NAME + ".rfa", DRAINAGE_ROUND_PIT_SYMBOL_NAME, out symbols.RoundPit, false)
                       && loadRevitFamily(doc, FAMILY_PATH + DRAINAGE_SQUARE_PIT_SYMBOL_NAME + ".rfa", DRAINAGE_SQUARE_PIT_SYMBOL_NAME, out symbols.SquarePit, false)
                       && loadRevitFamily(doc, FAMILY_PATH + DRAINAGE_PIPE_SYMBOL_NAME + ".rfa", DRAINAGE_PIPE_SYMBOL_NAME, out roundPipe, false)
                       && loadRevitFamily(doc, FAMILY_PATH + DRAINAGE_CULVERT_SYMBOL_NAME + ".rfa", DRAINAGE_CULVERT_SYMBOL_NAME, out symbols.Culvert, false)
                       && loadRevitFamily(doc, FAMILY_PATH + DRAINAGE_CHANNEL_SYMBOL_NAME + ".rfa", DRAINAGE_CHANNEL_SYMBOL_NAME, out symbols.Channel, false)
                       && loadRevitFamily(doc, FAMILY_PATH + VERTEX_SYMBOL_NAME + ".rfa", VERTEX_SYMBOL_NAME, out symbols.Vertex, false);
            if (loaded)
                RoundPipeSymbol = roundPipe;
            return loaded;
        }

        /// <summary>
        /// Loads the family file, if not loaded already, and finds its type named symbolName. False
        /// when the file is missing or gives no such type, with a message unless quiet.
        /// </summary>
        public static bool loadRevitFamily(Document doc, string familyPath, string symbolName, out FamilySymbol symbol, bool quiet)
        {
            symbol = null;
            if (File.Exists(familyPath))
            {
                Family family;
                doc.LoadFamily(familyPath, out family);
                symbol = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().FirstOrDefault(s => s.Name == symbolName);
            }

            if (symbol == null && !quiet)
                PELVEZAMessage("The family type " + symbolName + " could not be loaded from " + familyPath + ".");
            return symbol != null;
        }

        /// <summary>
        /// Writes the shared parameter file when it is missing, points Revit at it and binds every
        /// parameter the import writes to the categories it makes. False when that fails.
        /// </summary>
        public static bool setupSharedParameters(Document doc)
        {
            try
            {
                if (!File.Exists(SHARED_PARAMETERS_FILE))
                    writeSharedParameterFile();

                doc.Application.SharedParametersFilename = SHARED_PARAMETERS_FILE;
                DefinitionFile file = doc.Application.OpenSharedParameterFile();
                if (file == null)
                    return false;

                CategorySet categories = doc.Application.Create.NewCategorySet();
                foreach (BuiltInCategory c in PARAMETER_CATEGORIES)
                    categories.Insert(doc.Settings.Categories.get_Item(c));

                using (Transaction t = new Transaction(doc, "Bind 12d Model parameters"))
                {
                    t.Start();
                    foreach (DefinitionGroup group in file.Groups.Where(g => g.Name == SHARED_PARAMETERS_GROUP))
                    {
                        foreach (Definition definition in group.Definitions)
                            doc.ParameterBindings.Insert(definition, doc.Application.Create.NewInstanceBinding(categories));
                    }
                    t.Commit();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Revit's shared parameter file layout. Each parameter's GUID comes from its name, so a
        /// rewritten file names the parameters already bound.
        /// </summary>
        private static void writeSharedParameterFile()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("# This is a Revit shared parameter file.");
            sb.AppendLine("*META\tVERSION\tMINVERSION");
            sb.AppendLine("META\t2\t1");
            sb.AppendLine("*GROUP\tID\tNAME");
            sb.AppendLine("GROUP\t1\t" + SHARED_PARAMETERS_GROUP);
            sb.AppendLine("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE");
            using (MD5 md5 = MD5.Create())
            {
                foreach (string[] p in SHARED_PARAMETERS)
                {
                    Guid guid = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(SHARED_PARAMETERS_GROUP + "/" + p[0])));
                    sb.AppendLine(string.Format("PARAM\t{0}\t{1}\t{2}\t\t1\t1", guid, p[0], p[1]));
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(SHARED_PARAMETERS_FILE));
            File.WriteAllText(SHARED_PARAMETERS_FILE, sb.ToString());
        }

        /// <summary>
        /// Writes value to the element's parameter of that name, in the parameter's own storage.
        /// False when the element has no such parameter, with a message when reportMissing.
        /// </summary>
        public static bool setParameter(Element elem, string paramName, object value, bool reportMissing = false)
        {
            Parameter p = elem.get_Parameter(paramName);
            if (p == null)
            {
                if (reportMissing)
                    PELVEZAMessage(string.Format("Element {0} has no parameter \"{1}\".", elem.Id, paramName));
                return false;
            }

            switch (p.StorageType)
            {
                case StorageType.Double: return p.Set(Convert.ToDouble(value));
                case StorageType.Integer: return p.Set(Convert.ToInt32(value));
                case StorageType.String: return p.Set(Convert.ToString(value));
            }
            return false;
        }

        /// <summary>
        /// Sets each mapped parameter whose 12d element the node holds.
        /// </summary>
        private static void setParameters(Element elem, XmlNode node, string[][] map)
        {
            foreach (string[] m in map)
            {
                string value = text(node, m[1]);
                if (value == null)
                    continue;

                if (m[2] == "text")
                    setParameter(elem, m[0], value);
                else if (m[2] == "yesno")
                    setParameter(elem, m[0], value.Trim() == "1" || value.Trim().ToLower() == "true" ? 1 : 0);
                else if (m[2] == "metres")
                    setParameter(elem, m[0], MetricConversion.ConvertMetresToFeet(toDouble(value)));
                else
                    setParameter(elem, m[0], toDouble(value));
            }
        }

        #endregion

        #region Positions

        public static double getProjectRotationDegrees()
        {
            return projectRotationDegrees;
        }

        /// <summary>
        /// The angle by which imported positions are turned about the base point.
        /// </summary>
        public static void setProjectRotationDegrees(double degrees)
        {
            projectRotationDegrees = degrees;
        }

        /// <summary>
        /// The base point in feet: the one the file states in metres, else the project position.
        /// </summary>
        private static XYZ getBasePoint(Document doc, XmlDocument xml, XmlNamespaceManager ns)
        {
            XmlNode stated = xml.SelectSingleNode("//ns:meta_data/ns:base_point", ns);
            XYZ point = stated == null ? null : readPoint(stated.InnerText, null);
            if (point != null)
                return toFeet(point);

            ProjectPosition position = doc.ActiveProjectLocation.get_ProjectPosition(XYZ.Zero);
            return new XYZ(position.EastWest, position.NorthSouth, position.Elevation);
        }

        private static Transform getProjectRotation(double sign)
        {
            return ElementUtilities2015.getRotation(XYZ.Zero, XYZ.BasisZ, sign * projectRotationDegrees * Math.PI / 180);
        }

        private static XYZ toInternal(XYZ worldMetres, XYZ basePoint)
        {
            Transform move = ElementUtilities2015.getTranslation(XYZ.Zero - basePoint);
            return getProjectRotation(1).OfPoint(move.OfPoint(toFeet(worldMetres)));
        }

        /// <summary>
        /// Undoes the project rotation: the position relative to the base point, in feet.
        /// </summary>
        private static XYZ fromInternal(XYZ p)
        {
            return getProjectRotation(-1).OfPoint(p);
        }

        private static XYZ checkPlacement(XYZ p)
        {
            if (p.DistanceTo(XYZ.Zero) > MAX_DISTANCE_FROM_ORIGIN)
                throw new InvalidPlacementException(string.Format("{0} lies more than 20 miles from the internal origin.", p));
            return p;
        }

        public static XYZ getPitPosition(Element e)
        {
            return fromInternal(((LocationPoint)e.Location).Point);
        }

        public static XYZ getPipeStart(Element e)
        {
            return fromInternal(ElementUtilities2015.getCurveStart((LocationCurve)e.Location));
        }

        public static XYZ getPipeEnd(Element e)
        {
            return fromInternal(ElementUtilities2015.getCurveEnd((LocationCurve)e.Location));
        }

        public static List<ElementId> getPitIds() { return new List<ElementId>(pitIds); }
        public static List<ElementId> getPipeIds() { return new List<ElementId>(pipeIds); }
        public static List<ElementId> getTopographySurfaceIds() { return new List<ElementId>(topographySurfaceIds); }
        public static List<ElementId> getSuperVertexIds() { return new List<ElementId>(superVertexIds); }

        public static Mesh getMesh(Document doc, TopographySurface surface)
        {
            GeometryElement geometry = surface.get_Geometry(new Options());
            return geometry == null ? null : geometry.OfType<Mesh>().FirstOrDefault();
        }

        #endregion

        #region XML

        private static XmlNode child(XmlNode node, string name)
        {
            return node == null ? null : node.ChildNodes.Cast<XmlNode>().FirstOrDefault(c => c.LocalName == name);
        }

        private static List<XmlNode> children(XmlNode node)
        {
            return node == null ? new List<XmlNode>() : node.ChildNodes.Cast<XmlNode>().Where(c => c.NodeType == XmlNodeType.Element).ToList();
        }

        private static string text(XmlNode node, string name)
        {
            XmlNode c = child(node, name);
            return c == null ? null : c.InnerText;
        }

        private static double number(XmlNode node, string name)
        {
            string t = text(node, name);
            return t == null ? 0 : toDouble(t);
        }

        private static double toDouble(string s)
        {
            return double.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "x y z", or "x y" when z is given. Null when the text is not that.
        /// </summary>
        private static XYZ readPoint(string s, double? z)
        {
            string[] parts = s.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            double[] v = new double[3];
            if (!(parts.Length == 3 || (parts.Length == 2 && z.HasValue)))
                return null;
            for (int i = 0; i < parts.Length; i++)
            {
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]))
                    return null;
            }
            return new XYZ(v[0], v[1], parts.Length == 3 ? v[2] : z.Value);
        }

        private static XYZ toFeet(XYZ metres)
        {
            return new XYZ(MetricConversion.ConvertMetresToFeet(metres.X), MetricConversion.ConvertMetresToFeet(metres.Y), MetricConversion.ConvertMetresToFeet(metres.Z));
        }

        #endregion

        #region Messages

        public static void PELVEZAMessage(string message)
        {
            PELVEZAMessage("PELVEZA", message, MessageBoxButton.OK, MessageBoxImage.None);
        }

        /// <summary>
        /// Shown in a Revit task dialog, which brings its own button and icon.
        /// </summary>
        public static void PELVEZAMessage(string title, string message, MessageBoxButton button, MessageBoxImage image)
        {
            TaskDialog.Show(title, message);
        }

        #endregion
    }
}
