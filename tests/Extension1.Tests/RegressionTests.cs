using System.Linq;
using System.Text.RegularExpressions;

using Autodesk.Revit.DB;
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
    }
}
