/*
 * Checks the importer's wrappers for single elements, each test in a fresh project from
 * Host.NewProject. PELVEZAPipe.create turns a symbol into either a native Pipe or a
 * FamilyInstance. Tin2014 builds a surface from points and reads its points, boundary and
 * triangles back. Triangle parses and compares 12d triangle text. The pipe test runs a full import
 * first, because that loads the drainage families and sets Importer.RoundPipeSymbol. Elements are
 * made inside a started transaction, and the checks follow the Commit.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using REX.Extension1.Main.Revit.PELVEZAUtilities._12d_Model_Elements;
using Xunit;
using Importer = REX.Extension1.Main.Revit.PELVEZAUtilities.PELVEZAUtilities;

namespace Extension1.Tests
{
    public class ElementWrapperTests
    {
        /// <summary>
        /// Finds a loaded symbol by name; Single throws if no symbol, or more than one, has that
        /// name, so a missing family fails the test here.
        /// </summary>
        private static FamilySymbol symbol(Document doc, string name)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().Single(s => s.Name == name);
        }

        [Fact]
        public void PipeCreateMakesANativePipeForTheRoundPipeSymbolAndAFamilyInstanceOtherwise()
        {
            Document doc = Host.NewProject();
            // An import loads the families and names the round pipe symbol.
            Importer.parseXMLFile(doc, Host.Write12dXml(ImportTests.VERTEX, ImportTests.BASE), true, true);
            Level level = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().First();
            XYZ start = new XYZ(0, 0, 10), end = new XYZ(20, 0, 10);

            using (Transaction t = new Transaction(doc, "Pipes"))
            {
                t.Start();
                // Built on the round pipe symbol with diameter 1 and top justification, so the
                // test expects a native Pipe whose centre line sits below the given points.
                PELVEZAPipe pipe = PELVEZAPipe.create(doc, start, end, 1, level, Importer.RoundPipeSymbol, PELVEZAPipe.Z_Justification.Z_TOP);
                // Any other symbol gives a FamilyInstance of it; the bottom justification is
                // expected both from the wrapper and as the integer 3 in the instance's z
                // Justification parameter.
                PELVEZAPipe culvert = PELVEZAPipe.create(doc, start, end, 2, level, symbol(doc, Importer.DRAINAGE_CULVERT_SYMBOL_NAME), PELVEZAPipe.Z_Justification.Z_BOTTOM);
                // With no justification argument, the test expects Z_CENTRE and a y Justification
                // parameter of 1.
                PELVEZAPipe channel = PELVEZAPipe.create(doc, start, end, 2, level, symbol(doc, Importer.DRAINAGE_CHANNEL_SYMBOL_NAME));
                t.Commit();

                Assert.IsType<Pipe>(pipe.Element);
                Assert.Equal(PELVEZAPipe.Z_Justification.Z_TOP, pipe.vJustification);
                Assert.Equal(1, pipe.Diameter);
                // A top justified pipe's centre lies half its diameter below the given points.
                Assert.Equal(9.5, ((LocationCurve)pipe.Element.Location).Curve.GetEndPoint(0).Z);

                FamilyInstance instance = Assert.IsType<FamilyInstance>(culvert.Element);
                Assert.Equal(Importer.DRAINAGE_CULVERT_SYMBOL_NAME, instance.Symbol.Name);
                Assert.Equal(PELVEZAPipe.Z_Justification.Z_BOTTOM, culvert.vJustification);
                Assert.Equal(3, instance.get_Parameter("z Justification").AsInteger());
                Assert.Equal(2, culvert.Diameter);
                Assert.Equal(1, channel.Element.get_Parameter("y Justification").AsInteger());
                Assert.Equal(PELVEZAPipe.Z_Justification.Z_CENTRE, channel.vJustification);
            }
        }

        [Fact]
        public void TinGivesBackItsPointsAndTrianglesFromItsMesh()
        {
            Document doc = Host.NewProject();
            // Four square corners with rising heights and a centre point at index 4; any Delaunay
            // triangulation of this plan splits the square into four triangles round the centre.
            List<XYZ> points = new List<XYZ> { new XYZ(0, 0, 1), new XYZ(10, 0, 2), new XYZ(10, 10, 3), new XYZ(0, 10, 4), new XYZ(5, 5, 5) };
            Tin2014 tin;
            using (Transaction t = new Transaction(doc, "Tin"))
            {
                t.Start();
                tin = new Tin2014(doc, points, "t", null, null);
                t.Commit();
            }

            // getPoints is expected to give the points back in the order given, which the triangle
            // indices below depend on.
            Assert.Equal(points, tin.getPoints());
            // The boundary is expected to hold just the four corners, leaving out the centre
            // inside them.
            Assert.Equal(4, tin.getBoundaryPoints().Count);
            Assert.DoesNotContain(points[4], tin.getBoundaryPoints());
            List<Triangle> triangles = tin.getTriangles(doc);
            Assert.Equal(4, triangles.Count);
            // Every triangle of a centred square uses the centre point.
            Assert.All(triangles, tri => Assert.True(tri.contains(4)));
            // Gathering each triangle's two other indices across all four triangles must give the
            // four corner indices 0 to 3, so every corner is reached.
            Assert.Equal(4, triangles.Select(tri => tri.getOtherPoints(4)).SelectMany(o => o).Distinct().Count());

            // The file numbers points from 1, in any order within a triangle.
            XmlDocument xml = new XmlDocument();
            XmlNamespaceManager ns = new XmlNamespaceManager(xml.NameTable);
            // Maps the prefix ns to the URI that the XML declares as its default namespace,
            // because an XPath name without a prefix cannot match elements in a default namespace.
            ns.AddNamespace("ns", "urn:12d");
            xml.LoadXml("<tin xmlns=\"urn:12d\"><triangles><t>1 2 5</t><t>5 2 3</t><t>3 4 5</t><t>4 1 5</t></triangles></tin>");
            // Read from 1, these are the triangles 0 1 4, 4 1 2, 2 3 4 and 3 0 4, the same set the
            // mesh holds, so the check gives 1.
            Assert.Equal(1, tin.validateMeshTriangles(doc, xml.DocumentElement, ns));
            xml.LoadXml("<tin xmlns=\"urn:12d\"><triangles><t>1 2 3</t><t>1 3 4</t></triangles></tin>");
            // Two triangles split along a diagonal leave out the centre and do not match the four
            // triangles round it, so the check gives 0.
            Assert.Equal(0, tin.validateMeshTriangles(doc, xml.DocumentElement, ns));
        }

        [Fact]
        public void TriangleRules()
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml("<t>3 1 2</t>");

            // The true argument shifts the 1-based file numbers down by one: 3 1 2 becomes 2 0 1,
            // kept in that order.
            Triangle tri = new Triangle(xml.DocumentElement, true);

            Assert.Equal("2,0,1", tri.ToString());
            // Equality ignores the order of the corners: 2 0 1 equals 0 1 2, while one differing
            // corner breaks it.
            Assert.True(tri.Equals(new Triangle(0, 1, 2)));
            Assert.False(tri.Equals(new Triangle(0, 1, 3)));
            Assert.True(tri.contains(1, 2));
            // Lookups use the shifted numbers, so the 3 from the text is no longer a corner.
            Assert.False(tri.contains(3));
            // The two other corners come in stored order once 0 is removed, so 2 0 1 leaves 2 and
            // 1; a corner not in the triangle gives null.
            Assert.Equal(new uint[] { 2, 1 }, tri.getOtherPoints(0));
            Assert.Null(tri.getOtherPoints(7));
            // Without the flag the numbers stay as written, so the text reads back as 3,1,2.
            Assert.Equal(new Triangle(3, 1, 2).ToString(), new Triangle(xml.DocumentElement).ToString());

            xml.LoadXml("<t>1  2 3</t>");
            // Two spaces in a row are expected to throw FormatException rather than be read as one
            // separator.
            Assert.Throws<System.FormatException>(() => new Triangle(xml.DocumentElement));
        }
    }
}
