using System.Linq;
using System.Text.RegularExpressions;

using Autodesk.Revit.DB;
using REX.Extension1.Main.Revit.RegressionTest;
using Xunit;

namespace Extension1.Tests
{
    public class RegressionTests
    {
        /// <summary>
        /// The regression suite as the extension runs it once its licence holds: every check passes.
        /// </summary>
        [Fact]
        public void RegressionSuiteReportsSuccessOnEveryCheck()
        {
            Document doc = Host.NewProject();
            REX.Extension1.Extension extension = Host.NewExtension(doc);

            string output = Host.Console(() => REX.Extension1.Main.Revit.RegressionTest.RegressionTest.run(extension.ExtensionRevit, doc));

            Assert.DoesNotContain("Fail", output);
            Assert.DoesNotContain("Execution Error", output);
            Assert.Equal(31, Regex.Matches(output, "Success: ").Count);
        }

        /// <summary>
        /// The distance checks move the project to the suite's base point and back: files whose
        /// points would fit beside the project's own position still lie too far from the base point.
        /// </summary>
        [Fact]
        public void DistanceChecksMoveTheProjectToTheBasePointAndBack()
        {
            Document doc = Host.NewProject();
            XYZ position = ImportTests.Feet(336000, 6248700, 0);
            ProjectPosition near = doc.ActiveProjectLocation.get_ProjectPosition(XYZ.Zero);
            near.EastWest = position.X;
            near.NorthSouth = position.Y;
            using (Transaction t = new Transaction(doc, "Beside the files' points"))
            {
                t.Start();
                doc.ActiveProjectLocation.set_ProjectPosition(XYZ.Zero, near);
                t.Commit();
            }
            RegressionTest.doc = doc;
            RegressionTest.outputStr = "";

            RegressionTest.testInvalid12dDataDistance();
            RegressionTest.testInvalidVertexDistance();

            Assert.Equal("Success: testInvalid12dDataDistance()\r\nSuccess: testInvalidVertexDistance()\r\n", RegressionTest.outputStr);
            Assert.Equal(near.EastWest, doc.ActiveProjectLocation.get_ProjectPosition(XYZ.Zero).EastWest);
            Assert.Equal(near.NorthSouth, doc.ActiveProjectLocation.get_ProjectPosition(XYZ.Zero).NorthSouth);
        }
    }
}
