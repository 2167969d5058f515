/*
 * Runs Importer.parseXMLFile on small 12d XML files written by Host.Write12dXml. It checks the
 * elements placed, found through the importer's static id lists and position getters. The
 * constants describe a drainage string with two pits and a pipe, a super string with a repeated
 * point, and a tin, in metres with the file base point BASE. Expected positions are those values
 * less the base, in feet. The tests expect 1 from a finished import, and the two flags ask for
 * strings and tins in that order.
 */
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using REX.Extension1.Main.Revit.PELVEZAUtilities;
using Xunit;
using Importer = REX.Extension1.Main.Revit.PELVEZAUtilities.PELVEZAUtilities;

namespace Extension1.Tests
{
    public class ImportTests
    {
        /// <summary>
        /// Base point in file units: a file point at 1010 2020 35 lands 10, 20, 5 metres from it.
        /// </summary>
        public const string BASE = "1000 2000 30";

        /// <summary>
        /// P1 is round, with thicknesses and floating set, while P2 is square with only a length
        /// and depth; one 0.3 m pipe joins them, and its levels fix the pipe ends checked below.
        /// </summary>
        public const string PITS_AND_PIPE =
            "<string_drainage><name>S</name><data_3d><p>1010 2020 35</p><p>1030 2020 34</p></data_3d><pits>" +
            "<pit><name>P1</name><type>MH</type><shape>round</shape><diameter>1.05</diameter><sump_level>32</sump_level><depth>3</depth>" +
            "<thickness_top>0.1</thickness_top><thickness_bottom>0.2</thickness_bottom><floating>true</floating></pit>" +
            "<pit><name>P2</name><shape>square</shape><length>1.2</length><depth>2</depth></pit></pits>" +
            "<pipes><pipe><name>P1 to P2</name><shape>round</shape><diameter>0.3</diameter><us_level>32.5</us_level><ds_level>32</ds_level></pipe></pipes>" +
            "</string_drainage>";

        /// <summary>
        /// The same point twice; the tests expect a single vertex element from it.
        /// </summary>
        public const string VERTEX = "<string_super><name>Spot</name><data_3d><p>1005 2025 36</p><p>1005 2025 36</p></data_3d></string_super>";

        /// <summary>
        /// Points 1 to 4 form a 40 m square starting at the base point and are used by two
        /// triangles; point 5 lies far outside and in no triangle.
        /// </summary>
        public const string TIN =
            "<tin><name>ground</name><colour>green</colour><points><p id=\"1\">1000 2000 30</p><p id=\"2\">1040 2000 31</p>" +
            "<p id=\"3\">1040 2040 32</p><p id=\"4\">1000 2040 33</p><p id=\"5\">1500 2500 99</p></points>" +
            "<triangles><t>1 2 3</t><t>1 3 4</t></triangles></tin>";

        internal static XYZ Feet(double x, double y, double z)
        {
            // Converts each axis from metres to feet, so expected positions can be written in the
            // file's metres.
            return new XYZ(MetricConversion.ConvertMetresToFeet(x), MetricConversion.ConvertMetresToFeet(y), MetricConversion.ConvertMetresToFeet(z));
        }

        internal static void AssertNear(XYZ expected, XYZ actual)
        {
            // Allows a distance of 1e-6 feet and puts both points in the failure message.
            Assert.True(expected.DistanceTo(actual) < 1e-6, expected + " != " + actual);
        }

        [Fact]
        public void ImportMakesThePitsPipeVertexAndTinTheFileDescribes()
        {
            Document doc = Host.NewProject();

            Assert.Equal(1, Importer.parseXMLFile(doc, Host.Write12dXml(PITS_AND_PIPE + VERTEX + TIN, BASE), true, true));

            FamilyInstance round = (FamilyInstance)doc.GetElement(Importer.getPitIds()[0]);
            FamilyInstance square = (FamilyInstance)doc.GetElement(Importer.getPitIds()[1]);
            Assert.Equal(Importer.DRAINAGE_ROUND_PIT_SYMBOL_NAME, round.Symbol.Name);
            // The first drainage point 1010 2020 35 less the base 1000 2000 30.
            AssertNear(Feet(10, 20, 5), Importer.getPitPosition(round));
            Assert.Equal("P1", round.get_Parameter("Name").AsString());
            // Levels keep the file's metre values, neither converted nor shifted by the base.
            Assert.Equal(32, round.get_Parameter("Sump Level").AsDouble());
            Assert.Equal(1, round.get_Parameter("Floating").AsInteger());
            // Pit Depth is the 3 m depth less the 0.1 and 0.2 m thicknesses, so 2.7 m in feet,
            // less a further 0.164 feet, compared to 9 decimal places.
            Assert.Equal(MetricConversion.ConvertMetresToFeet(3 - 0.1 - 0.2) - 0.164, round.get_Parameter("Pit Depth").AsDouble(), 9);
            Assert.Equal(Importer.DRAINAGE_SQUARE_PIT_SYMBOL_NAME, square.Symbol.Name);
            Assert.Equal(1, square.get_Parameter("IP").AsInteger());
            Assert.Equal(MetricConversion.ConvertMetresToFeet(1.2), square.get_Parameter("Length").AsDouble(), 9);
            // P2 gives no thicknesses, yet its expected depth is 2 m less 0.1 m, with no further
            // 0.164 taken off.
            Assert.Equal(MetricConversion.ConvertMetresToFeet(2 - 0.1), square.get_Parameter("Pit Depth").AsDouble(), 9);

            Pipe pipe = (Pipe)doc.GetElement(Importer.getPipeIds().Single());
            // The start sits at P1 with the downstream level 32 and the end at P2 with the
            // upstream level 32.5. Each is raised by half the 0.3 m diameter to the pipe centre,
            // so 32 + 0.15 - 30 = 2.15 m.
            AssertNear(Feet(10, 20, 32 + 0.15 - 30), Importer.getPipeStart(pipe));
            AssertNear(Feet(30, 20, 32.5 + 0.15 - 30), Importer.getPipeEnd(pipe));
            Assert.Equal("P1 to P2", pipe.get_Parameter("Name").AsString());
            Assert.Equal(32.5, pipe.get_Parameter("Upstream Level").AsDouble());

            Element vertex = doc.GetElement(Importer.getSuperVertexIds().Single());
            AssertNear(Feet(5, 25, 6), Importer.getPitPosition(vertex));
            // N/S holds the file's own northing of 2025 m in feet, not the distance from the base.
            Assert.Equal(MetricConversion.ConvertMetresToFeet(2025), vertex.get_Parameter("N/S").AsDouble(), 9);

            TopographySurface surface = (TopographySurface)doc.GetElement(Importer.getTopographySurfaceIds().Single());
            Assert.Equal("ground", surface.get_Parameter("Name").AsString());
            Assert.Equal("green", surface.get_Parameter("Colour").AsString());
            // The fifth point is in no triangle.
            Assert.Equal(4, surface.GetPoints().Count);
            // The third surface point is file point 1040 2040 32 less the base.
            AssertNear(Feet(40, 40, 2), surface.GetPoints()[2]);
        }

        [Fact]
        public void WithoutABasePointInTheFilePositionsAreTakenFromTheProjectPosition()
        {
            Document doc = Host.NewProject();
            // The base point's values are set as the project position instead, so a file with no
            // base point should place the vertex where a file with BASE does.
            XYZ position = Feet(1000, 2000, 30);
            using (Transaction t = new Transaction(doc, "Move"))
            {
                t.Start();
                ProjectPosition p = doc.ActiveProjectLocation.get_ProjectPosition(XYZ.Zero);
                p.EastWest = position.X;
                p.NorthSouth = position.Y;
                p.Elevation = position.Z;
                doc.ActiveProjectLocation.set_ProjectPosition(XYZ.Zero, p);
                t.Commit();
            }

            Assert.Equal(1, Importer.parseXMLFile(doc, Host.Write12dXml(VERTEX), true, true));

            AssertNear(Feet(5, 25, 6), Importer.getPitPosition(doc.GetElement(Importer.getSuperVertexIds().Single())));
        }

        [Fact]
        public void ProjectRotationTurnsWhatIsPlacedAndThePositionGettersUndoIt()
        {
            Document doc = Host.NewProject();
            // The rotation is static importer state, so finally sets it back to 0 and keeps later
            // tests unaffected.
            Importer.setProjectRotationDegrees(90);
            try
            {
                Assert.Equal(1, Importer.parseXMLFile(doc, Host.Write12dXml(PITS_AND_PIPE, BASE), true, true));

                Element pit = doc.GetElement(Importer.getPitIds()[0]);
                // Turning 90 degrees anticlockwise maps 10, 20 to -20, 10 and leaves the height of
                // 5.
                AssertNear(Feet(-20, 10, 5), ((LocationPoint)pit.Location).Point);
                // The getter turns the placed point back to file coordinates.
                AssertNear(Feet(10, 20, 5), Importer.getPitPosition(pit));
            }
            finally
            {
                Importer.setProjectRotationDegrees(0);
            }
        }

        [Fact]
        public void APointBeyondTwentyMilesMakesNothingAtAll()
        {
            Document doc = Host.NewProject();
            // A point at 61000 m east lies 60 km from the base point, beyond the roughly 32.2 km
            // of twenty miles.
            string far = "<string_super><name>Far</name><data_3d><p>61000 2000 30</p></data_3d></string_super>";

            // The far point comes after the drainage string, yet the test expects -6 and no pits
            // or pipe: nothing in the file is placed.
            Assert.Equal(-6, Importer.parseXMLFile(doc, Host.Write12dXml(PITS_AND_PIPE + far, BASE), true, true));

            Assert.Empty(Importer.getPitIds());
            Assert.Empty(Importer.getPipeIds());
            // Checks the document itself as well as the id lists, so no element is left behind.
            Assert.Empty(new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)));
            Assert.Empty(new FilteredElementCollector(doc).OfClass(typeof(Pipe)));
        }

        [Fact]
        public void OnlyWhatIsAskedForCountsAsSomethingToImport()
        {
            Document doc = Host.NewProject();
            string tinOnly = Host.Write12dXml(TIN, BASE), stringsOnly = Host.Write12dXml(VERTEX, BASE);

            // A tin-only file with only strings asked for, and a string-only file with only tins
            // asked for, each give -4.
            Assert.Equal(-4, Importer.parseXMLFile(doc, tinOnly, true, false));
            Assert.Equal(-4, Importer.parseXMLFile(doc, stringsOnly, false, true));
            // With both kinds in the file and only tins asked for, the surface is made and the
            // vertex skipped.
            Assert.Equal(1, Importer.parseXMLFile(doc, Host.Write12dXml(TIN + VERTEX, BASE), false, true));
            Assert.Single(Importer.getTopographySurfaceIds());
            Assert.Empty(Importer.getSuperVertexIds());
        }

        [Fact]
        public void ATinTooSmallForASurfaceIsSkippedAndTheRestImports()
        {
            Document doc = Host.NewProject();
            // Three points, two of them closer than Revit allows.
            string small = "<tin><name>t</name><points><p>1000 2000 30</p><p>1000.0005 2000 30</p><p>1010 2000 30</p></points></tin>";

            // The import still gives 1 and makes the vertex, with no surface for the small tin.
            Assert.Equal(1, Importer.parseXMLFile(doc, Host.Write12dXml(small + VERTEX, BASE), true, true));

            Assert.Empty(Importer.getTopographySurfaceIds());
            Assert.Single(Importer.getSuperVertexIds());
        }
    }
}
