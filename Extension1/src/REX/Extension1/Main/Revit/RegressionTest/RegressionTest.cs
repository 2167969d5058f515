/*
 * Runs a regression suite against the XML import into Revit, checking pits, pipes, culverts,
 * channels, terrain surfaces and vertex markers. initialise fills six static lists of expected
 * values, one string dictionary per element, by calling the add*Data helpers under a sequence of
 * base points. Each test then calls parseXMLFile on a fixed input file, lists the created element
 * ids, and passes each element with a fixed list index to a check* helper that counts mismatched
 * parameters, positions and symbols. Every result starts as the parse return code and grows by one
 * per failure, so a test passes only when that sum equals its expected value. assert appends one
 * pass or fail line per test to outputStr, and run shows all lines together at the end. initialise
 * must run before run, and the fixed indices in the tests depend on the order of the add calls.
 */
#region Namespaces
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using REX.Extension1.Main.Revit;
using System.IO;

using Autodesk.Revit;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;

using REX.Extension1.Main.Revit.PELVEZAUtilities;
using REX.Extension1.Main.Revit.PELVEZAUtilities._12d_Model_Elements;
using System.Windows;


#endregion

namespace REX.Extension1.Main.Revit.RegressionTest
{
    /// <summary>
    /// All state lives in static fields, so every instance and every static call share the same
    /// document, base point and expected-value lists; an instance exists only to trigger
    /// initialise.
    /// </summary>
    internal class RegressionTest
    {
			#region Initialisation

        /// <summary>
        /// Creating an instance only forwards to initialise. Each construction appends another full
        /// set of expected entries, because initialise never clears the static lists.
        /// </summary>
        public RegressionTest(ExtensionRevit curExt, Document curDoc)
        {
            initialise(curExt, curDoc);
        }

        /// <summary>
        /// Stores the document and extension, then appends every expected entry in a fixed order
        /// that sets the list indices the tests use. For example, pits 0–7 come first, pits 8–25
        /// follow, pits 26–30 are added under the 90 degree base, and pits 31–34 under the last
        /// base point. A second call appends a second copy after the first. Fixed indices still
        /// address the first copy, while the Count - 1 indices point at the newest copy.
        /// </summary>
        public static void initialise(ExtensionRevit curExt, Document curDoc)
        {
            doc = curDoc;
            extension = curExt;

            // These first pits are recorded before any setBasePoint call, so their x, y and z are
            // offsets from the initial basePoint field value, which is used unconverted as feet.
            // This block fills pit entries 0 to 5, and testValidateRoundPitValues starts checking
            // from index 0.
            addRoundPitData("C.1", "SA1", string.Empty, 0, -136.96907845, 1.3, 86.47277779, 0.1, 0.1, "Points", true, 83.567, 0, 0, new XYZ(213029.86197777, 611873.40549274, 87.53813333), 1.3, 0, 1.06535554, 0, "Drainage_Round_Pit");
            addRoundPitData("C.2", "SA1", string.Empty, 0, -110.97231024, 1.3, 85.19706739, 0.1, 0.1, "Points", true, 83.567, 1, 0, new XYZ(213027.6418241, 611899.30728563, 87.44901736), 1.3, 0, 2.25194997, 0, "Drainage_Round_Pit");
            addRoundPitData("C.3", "SA1", string.Empty, 0, -68.83902271, 1.3, 85.16706739, 0.1, 0.1, "Points", true, 83.567, 2, 0, new XYZ(213024.49691068, 611941.32303789, 86.19561212), 1.3, 0, 1.02854473, 0, "Drainage_Round_Pit");
            addRoundPitData("C.4", "SA1", string.Empty, 0, -47.43865516, 1.3, 84.49986968, 0.1, 0.1, "Points", true, 83.567, 3, 0, new XYZ(213026.67422721, 611962.61235502, 86.02008929), 1.3, 0, 1.95786814, 0, "Drainage_Round_Pit");
            addRoundPitData("C.5", "SA1", string.Empty, 0, -29.17043436, 1.3, 83.47374836, 0.1, 0.1, "Points", true, 83.567, 4, 0, new XYZ(213018.12339383, 611978.75581003, 85.20541146), 1.3, 0, 1.90828718, 0, "Drainage_Round_Pit");
            addRoundPitData("C.6", "SA1", string.Empty, 0, -13.52011455, 1.3, 82.76268895, 0.1, 0.1, "Points", true, 83.567, 5, 0, new XYZ(213011.12435803, 611992.75388162, 84.3510112), 1.3, 0, 1.60226464, 0, "Drainage_Round_Pit");
            // Square pit entries 6 and 7. Unlike the round pits they get no "Type" key, so the pit
            // type is never compared for them.
            addSquarePitData("C.7", "RM10 1.8 m lintel", string.Empty, 0, -0.00116694, 0.9, 82.295578, 0.1, 0.1, 0.1, 0.1, 0.1, "Points", true, 83.567, 6, 0, new XYZ(213005.28054659, 612004.94452608, 83.80163754), 0.65, 0, 1.28111095, 0, "Drainage_Square_Pit");
            addSquarePitData("A.10", "RM10 1.8 m lintel", string.Empty, 0, 7.05459106, 0.9, 82.185691, 0.1, 0.1, 0.1, 0.1, 0.1, "Points", true, 83.39, 7, 0, new XYZ(213011.80102073, 612007.64028904, 83.98382079), 0.65, 0, 1.35, 0, "Drainage_Square_Pit");
            // Pipe entries 0 to 6. Without z heights each end's z comes from the levels. For "C.1
            // to C.2", start_z is based on the downstream level 86.47277779 + 0.375 / 2 =
            // 86.66027779 m, and end_z on the upstream level 86.43050007 + 0.1875 = 86.61800007 m,
            // each converted to feet and reduced by basePoint.Z.
            addRoundPipeData("C.1 to C.2", "RCP", 0.375, 0.375, 0.035, 0.035, 0.035, 0.035, 86.43050007, 86.47277779, 0, 0, 0, 0, new XYZ(213029.86197777, 611873.40549274, 86.43050007), new XYZ(213027.6418241, 611899.30728563, 86.47277779), 0, 0, "Drainage_Pipe");
            addRoundPipeData("C.2 to C.3", "RCP", 0.375, 0.375, 0.035, 0.035, 0.035, 0.035, 85.16706739, 85.19706739, 0, 0, 0, 0, new XYZ(213027.6418241, 611899.30728563, 85.16706739), new XYZ(213024.49691068, 611941.32303789, 85.19706739), 0, 0, "Drainage_Pipe");
            addRoundPipeData("C.3 to C.4", "RCP", 0.375, 0.375, 0.035, 0.035, 0.035, 0.035, 85.39525701, 85.55425936, 0, 0, 0, 0, new XYZ(213024.49691068, 611941.32303789, 85.39525701), new XYZ(213026.67422721, 611962.61235502, 85.55425936), 0, 0, "Drainage_Pipe");
            addRoundPipeData("C.4 to C.5", "RCP", 0.375, 0.375, 0.035, 0.035, 0.035, 0.035, 84.30875099, 84.49986968, 0, 0, 0, 0, new XYZ(213026.67422721, 611962.61235502, 84.30875099), new XYZ(213018.12339383, 611978.75581003, 84.49986968), 0, 0, "Drainage_Pipe");
            addRoundPipeData("C.5 to C.6", "RCP", 0.375, 0.375, 0.035, 0.035, 0.035, 0.035, 83.29324127, 83.47374836, 0, 0, 0, 0, new XYZ(213018.12339383, 611978.75581003, 83.29324127), new XYZ(213011.12435803, 611992.75388162, 83.47374836), 0, 0, "Drainage_Pipe");
            addRoundPipeData("C.6 to C.7", "RCP", 0.375, 0.375, 0.035, 0.035, 0.035, 0.035, 82.60158202, 82.76268895, 0, 0, 0, 0, new XYZ(213011.12435803, 611992.75388162, 82.60158202), new XYZ(213005.28054659, 612004.94452608, 82.76268895), 0, 0, "Drainage_Pipe");
            // The only pipe entry in this block with non-zero HGLs and flow values. They are
            // stored as formatted strings and compared as ordinary parameters, not as positions.
            addRoundPipeData("C.7 to A\\4", "RCP", 0.375, 0.375, 0.035, 0.035, 0.035, 0.035, 82.205691, 82.295578, 83.39, 83.567, 0.115, 1.04, new XYZ(213005.28054659, 612004.94452608, 82.205691), new XYZ(213011.80102073, 612007.64028904, 82.295578), 0, 0, "Drainage_Pipe");

            // Culvert entries 0 to 12. The value in the width slot becomes both "Diameter" and
            // "Width", and the diameter argument becomes "Height". Here 0.3333 m sets Diameter and
            // Width, and 0.375 m sets Height and the centre offset for z.
            addCulvertData("A.8 to A.7", "RCP", 0.375, 0, 0.001, 0.001, 0.001, 0.015, 87.01272079, 88.33194559, 0, 0, 0, 0, new XYZ(213096.85289124, 611967.29354106, 88.01596488), new XYZ(213055.08372144, 611948.6261429, 88.01596488), 0.3333, 0, "Drainage_Culvert");
            addCulvertData("A.7 to A.6", "RCP", 0.375, 0, 0.001, 0.001, 0.001, 0.015, 86.03706383, 86.44521945, 0, 0, 0, 0, new XYZ(213054.4920571, 611948.86052144, 87.12896287), new XYZ(213042.22072421, 611954.00075272, 87.12896287), 1.4575, 0, "Drainage_Culvert");
            addCulvertData("A.6 to A.5", "RCP", 0.375, 0, 0.001, 0.001, 0.001, 0.015, 84.09236793, 85.8562396, 0, 0, 0, 0, new XYZ(213041.80627579, 611954.79964728, 85.13944975), new XYZ(213025.5934486, 611983.42969737, 85.13944975), 2.4587, 0, "Drainage_Culvert");
            addCulvertData("A.5 to A.4", "RCP", 0.375, 0, 0.001, 0.001, 0.001, 0.015, 82.54280399, 83.98494392, 0, 0, 0, 0, new XYZ(213025.1479514, 611984.21170263, 83.65070048), new XYZ(213012.5755486, 612006.28069737, 83.65070048), 0.74568, 0, "Drainage_Culvert");
            addCulvertData("A.4 to A.3", "RCP", 0.45, 0, 0.001, 0.001, 0.001, 0.015, 81.53784172, 82.32426356, 0, 0, 0, 0, new XYZ(213012.1300514, 612007.06270263, 83.168826), new XYZ(213011.87259674, 612025.62537869, 83.168826), 0.4688, 0, "Drainage_Culvert");
            addCulvertData("A.3 to A.2", "RCP", 0.45, 0, 0.001, 0.001, 0.001, 0.015, 81.447841, 81.517842, 0, 0, 0, 0, new XYZ(213012.04313935, 612026.61705163, 83.169357), new XYZ(213007.12836073, 612030.23034847, 83.169357), 0.9, 0, "Drainage_Culvert");
            addCulvertData("A.2 to S.1", "RCP", 0.575, 0, 0.001, 0.001, 0.001, 0.015, 81.374204, 81.427841, 0, 0, 0, 0, new XYZ(213006.40323927, 612030.76345153, 83.003643), new XYZ(213004.37661678, 612034.74058269, 83.003643), 7.545, 0, "Drainage_Culvert");
            addCulvertData("S.1 to A.1", "RCP", 0.3, 0, 0.001, 0.001, 0.001, 0.015, 80.4, 81.354204, 0, 0, 0, 0, new XYZ(213004.37661678, 612035.64058269, 81.103759), new XYZ(212985.15558144, 612072.94636058, 81.103759), 0.6589, 0, "Drainage_Culvert");
            addCulvertData("B.2 to B.1", "RCP", 0.375, 0, 0.001, 0.001, 0.001, 0.015, 82.82214, 82.892159, 0, 0, 0, 0, new XYZ(213043.03266216, 612050.2046097, 84.122704), new XYZ(213045.49153784, 612044.6200903, 84.122704), 0.4578, 0, "Drainage_Culvert");
            addCulvertData("B.1 to A.3A", "RCP", 0.375, 0, 0.001, 0.001, 0.001, 0.015, 81.592842, 82.530581, 0, 0, 0, 0, new XYZ(213045.2759097, 612044.02133784, 84.122704), new XYZ(213012.93880326, 612027.07562131, 84.122704), 0.4784, 0, "Drainage_Culvert");
            addCulvertData("C.1 to A.4", "RCP", 7.56, 0, 0.001, 0.001, 0.001, 0.015, 82.344264, 82.414265, 0, 0, 0, 0, new XYZ(213006.64380263, 612003.4605486, 83.649842), new XYZ(213011.96179737, 612006.4489514, 83.649842), 1.54, 0, "Drainage_Culvert");
            addCulvertData("D.1 to A.6", "RCP", 8.458, 0, 0.001, 0.001, 0.001, 0.015, 85.87624, 86.326354, 0, 0, 0, 0, new XYZ(213042.43241534, 611936.02747197, 87.669283), new XYZ(213042.22072421, 611954.00075272, 87.669283), 4.56, 0, "Drainage_Culvert");
            addCulvertData("E.1 to A.7", "RCP", 0.45, 0, 0.001, 0.001, 0.001, 0.015, 86.465219, 86.559616, 0, 0, 0, 0, new XYZ(213053.00206753, 611939.69703066, 87.831602), new XYZ(213054.8493429, 611948.03447856, 87.831602), 0.9875, 0, "Drainage_Culvert");

            // Channel entries 0 to 9. Channels keep no Diameter or Thickness keys. The diameter
            // argument only moves the z of each end, and width and topWidth, for example 0.65 and
            // 1.25, become "Width" and "Top Width".
            addChannelData("A.8 to A.7", "RCP", 0.375, 0.375, 0, 0, 0, 0, 87.01272079, 88.33194559, 0, 0, 0, 0, new XYZ(213096.85289124, 611967.29354106, 88.01596488), new XYZ(213055.08372144, 611948.6261429, 88.01596488), 0.65, 1.25, "Drainage_Channel");
            addChannelData("A.7 to A.6", "RCP", 0.375, 0.375, 0, 0, 0, 0, 86.03706383, 86.44521945, 0, 0, 0, 0, new XYZ(213054.4920571, 611948.86052144, 87.12896287), new XYZ(213042.22072421, 611954.00075272, 87.12896287), 0.65, 1.25, "Drainage_Channel");
            addChannelData("A.6 to A.5", "RCP", 0.375, 0.375, 0, 0, 0, 0, 84.09236793, 85.8562396, 0, 0, 0, 0, new XYZ(213041.80627579, 611954.79964728, 85.13944975), new XYZ(213025.5934486, 611983.42969737, 85.13944975), 0.65, 1.25, "Drainage_Channel");
            addChannelData("A.5 to A.4", "RCP", 0.375, 0.375, 0, 0, 0, 0, 82.54280399, 83.98494392, 0, 0, 0, 0, new XYZ(213025.1479514, 611984.21170263, 83.65070048), new XYZ(213012.5755486, 612006.28069737, 83.65070048), 0.65, 1.25, "Drainage_Channel");
            addChannelData("A.4 to A.3", "RCP", 0.45, 0.45, 0, 0, 0, 0, 81.53784172, 82.32426356, 0, 0, 0, 0, new XYZ(213012.1300514, 612007.06270263, 83.168826), new XYZ(213011.87259674, 612025.62537869, 83.168826), 0.65, 1.25, "Drainage_Channel");
            addChannelData("A.3 to A.2", "RCP", 0.45, 0, 0, 0, 0, 0, 81.447841, 81.517842, 0, 0, 0, 0, new XYZ(213012.04313935, 612026.61705163, 83.169357), new XYZ(213007.12836073, 612030.23034847, 83.169357), 0.9, 1.5, "Drainage_Channel");
            addChannelData("A.2 to S.1", "RCP", 0.575, 0, 0, 0, 0, 0, 81.374204, 81.427841, 0, 0, 0, 0, new XYZ(213006.40323927, 612030.76345153, 83.003643), new XYZ(213004.37661678, 612034.74058269, 83.003643), 0.45, 1.5, "Drainage_Channel");
            addChannelData("S.1 to A.1", "RCP", 0.3, 0, 0, 0, 0, 0, 80.4, 81.354204, 0, 0, 0, 0, new XYZ(213004.37661678, 612035.64058269, 81.103759), new XYZ(212985.15558144, 612072.94636058, 81.103759), 0.65, 1.25, "Drainage_Channel");
            addChannelData("B.2 to B.1", "RCP", 0.375, 0, 0, 0, 0, 0, 82.82214, 82.892159, 0, 0, 0, 0, new XYZ(213043.03266216, 612050.2046097, 84.122704), new XYZ(213045.49153784, 612044.6200903, 84.122704), 0.65, 1.55, "Drainage_Channel");
            addChannelData("B.1 to A.3A", "RCP", 0.375, 0, 0, 0, 0, 0, 81.592842, 82.530581, 0, 0, 0, 0, new XYZ(213045.2759097, 612044.02133784, 84.122704), new XYZ(213012.93880326, 612027.07562131, 84.122704), 0.55, 1.05, "Drainage_Channel");

            // Pit entries 8 to 25, all named "MH. " with zero levels and zero z. Their positions
            // are offsets from the initial basePoint field. Several share coordinates: entries 8
            // and 14 both sit at (-1152.76033058, 257.12396694, 0).
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, 0, 1.1, 0, 0.1, 0.1, "Points", true, 0, 0, 0, new XYZ(-1152.76033058, 257.12396694, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -110.97231024, 1.1, 0, 0.1, 0.1, "Points", true, 0, 1, 0, new XYZ(-1110.76033058, 122.12396694, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -68.83902271, 1.1, 0, 0.1, 0.1, "Points", true, 0, 2, 0, new XYZ(-1075.76033058, 17.12396694, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -47.43865516, 1.1, 0, 0.1, 0.1, "Points", true, 0, 3, 0, new XYZ(-976.76033058, -60.87603306, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -29.17043436, 1.1, 0, 0.1, 0.1, "Points", true, 0, 0, 0, new XYZ(-1267.76033058, 375.12396694, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -13.52011455, 1.1, 0, 0.1, 0.1, "Points", true, 0, 1, 0, new XYZ(-1201.76033058, 348.12396694, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -13.52011455, 1.1, 0, 0.1, 0.1, "Points", true, 0, 2, 0, new XYZ(-1152.76033058, 257.12396694, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -13.52011455, 1.1, 0, 0.1, 0.1, "Points", true, 0, 0, 0, new XYZ(-976.76033058, -60.87603306, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -136.96907845, 1.1, 0, 0.1, 0.1, "Points", true, 0, 1, 0, new XYZ(-956.09612856, -405.31621296, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -110.97231024, 1.1, 0, 0.1, 0.1, "Points", true, 0, 2, 0, new XYZ(-1145.99611206, -660.69894938, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -68.83902271, 1.1, 0, 0.1, 0.1, "Points", true, 0, 3, 0, new XYZ(-962.64440386, -929.17823639, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -47.43865516, 1.1, 0, 0.1, 0.1, "Points", true, 0, 0, 0, new XYZ(-1504.52075892, 81.0049953, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -29.17043436, 1.1, 0, 0.1, 0.1, "Points", true, 0, 1, 0, new XYZ(-1338.28924034, 50.47267556, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -13.52011455, 1.1, 0, 0.1, 0.1, "Points", true, 0, 2, 0, new XYZ(-1110.92371718, 122.64913817, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -13.52011455, 1.1, 0, 0.1, 0.1, "Points", true, 0, 0, 0, new XYZ(-1075.76033058, 17.12396694, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -13.52011455, 1.1, 0, 0.1, 0.1, "Points", true, 0, 1, 0, new XYZ(-960.5931369, 119.45310164, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -13.52011455, 1.1, 0, 0.1, 0.1, "Points", true, 0, 2, 0, new XYZ(-960.5931369, 220.09667411, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");
            addRoundPitData("MH. ", "CONC COVER", string.Empty, 0, -13.52011455, 1.1, 0, 0.1, 0.1, "Points", true, 0, 3, 0, new XYZ(-790.96913835, 229.14328737, 0), 1.1, 0, 2, 0, "Drainage_Round_Pit");

            // Terrain entry 0, used by testDuplicateTinPoints. addTinData turns the list into one
            // text block at call time, so reusing or clearing the list afterwards does not change
            // the stored entry.
            List<XYZ> tinPoints = new List<XYZ>();
            tinPoints.Add(new XYZ(2, 2, 2));
            tinPoints.Add(new XYZ(1, 0, 1));
            tinPoints.Add(new XYZ(1.000762, 1, 1));
            tinPoints.Add(new XYZ(-1, 1, 1));
            tinPoints.Add(new XYZ(1, 1, 1));
            addTinData("aaa", "green", tinPoints);
            tinPoints.Clear();

            // A fresh list with the same five vertices becomes terrain entry 1, which
            // testMinDistTinPoints checks by starting its index at 1.
            tinPoints = new List<XYZ>();
            tinPoints.Add(new XYZ(2, 2, 2));
            tinPoints.Add(new XYZ(1, 0, 1));
            tinPoints.Add(new XYZ(1.000762, 1, 1));
            tinPoints.Add(new XYZ(-1, 1, 1));
            tinPoints.Add(new XYZ(1, 1, 1));
            addTinData("aaa", "green", tinPoints);


            // From here to the next revert, expected entries are offsets from this base point,
            // converted to feet. The 90 degree rotation goes to the project only: no add*Data
            // helper reads it, so rotation never enters the stored x, y or z. The previous base
            // saved here is the initial basePoint.
            setBasePoint(new XYZ(339470, 6249280, 85), 90, true, true);
            // Pipe entries 7 to 10, which testDrainageStringRotation checks from index 7 under the
            // same 90 degree base point.
            addRoundPipeData("A.1 to A.2", "RCP", 0.375, 0.375, 0.035, 0.035, 0.035, 0.035, 89.21033702, 89.24033702, 0, 0, 0, 0, new XYZ(339541.58976, 6249021.651447, 91.52856135), new XYZ(339577.60838, 6249004.27954, 90.22870153), 0, 0, "Drainage_Pipe");
            addRoundPipeData("A.2 to A.3", "RCP", 0.375, 0.375, 0.035, 0.035, 0.035, 0.035, 88.74961157, 88.7997973, 0, 0, 0, 0, new XYZ(339577.60838, 6249004.27954, 90.22870153), new XYZ(339603.556, 6249015.059294, 89.29450818), 0, 0, "Drainage_Pipe");
            addRoundPipeData("A.3 to A.4", "RCP", 0.375, 0.375, 0.035, 0.035, 0.035, 0.035, 88.20327177, 88.23327177, 0, 0, 0, 0, new XYZ(339603.556, 6249015.059294, 89.29450818), new XYZ(339627.72723, 6249023.409355, 89.7877445), 0, 0, "Drainage_Pipe");
            addRoundPipeData("A.4 to A.5", "RCP", 0.375, 0.375, 0.035, 0.035, 0.035, 0.035, 88.71474411, 88.74474411, 0, 0, 0, 0, new XYZ(339627.72723, 6249023.409355, 89.7877445), new XYZ(339619.81665, 6249044.943723, 88.79718749), 0, 0, "Drainage_Pipe");

            // Pit entries 26 to 30, which testDrainageStringRotation checks from index 26 after
            // its pipes.
            addRoundPitData("A.1", "SA1", string.Empty, 0, -147.00245632, 1.3, 89.24033702, 0.1, 0.1, "Points", true, 88.149, 0, 0, new XYZ(339541.58976, 6249021.651447, 91.52856135), 1.3, 0, 2.28822432, 0, "Drainage_Round_Pit");
            addRoundPitData("A.2", "SA1", string.Empty, 0, -107.01340607, 1.3, 88.7997973, 0.1, 0.1, "Points", true, 88.149, 1, 0, new XYZ(339577.60838, 6249004.27954, 90.28530622), 1.3, 0, 1.48550892, 0, "Drainage_Round_Pit");
            addRoundPitData("A.3", "SA1", string.Empty, 0, -78.91568232, 1.3, 88.23327177, 0.1, 0.1, "Points", true, 88.149, 2, 0, new XYZ(339603.556, 6249015.059294, 89.77635119), 1.3, 0, 1.54307942, 0, "Drainage_Round_Pit");
            addRoundPitData("A.4", "SA1", string.Empty, 0, -53.34280845, 1.3, 88.20327177, 0.1, 0.1, "Points", true, 88.149, 3, 0, new XYZ(339627.72723, 6249023.409355, 89.29450818), 1.3, 0, 1.09123642, 0, "Drainage_Round_Pit");
            addRoundPitData("A.5", "SA1", string.Empty, 0, -30.40144229, 1.3, 88.35458473, 0.1, 0.1, "Points", true, 88.149, 4, 0, new XYZ(339619.81665, 6249044.943723, 89.7877445), 1.3, 0, 1.43315976, 0, "Drainage_Round_Pit");

            // Pipe entries 11 to 16, checked by testSuperPipeRotation from index 11. useZHeights
            // is true, so each end's z comes from the point's own z rather than from the zero
            // levels passed here.
            addRoundPipeData("Services Watermain", "", 0.6, 0, 0.001, 0.001, 0.001, 0.001, 0, 0, 0, 0, 0, 0, new XYZ(339562.49076, 6249119.486618, 87.51446608), new XYZ(339588.92256, 6249128.587814, 86.54488096), 0, 0, "Drainage_Pipe", true);
            addRoundPipeData("Services Watermain", string.Empty, 0.6, 0, 0.001, 0.001, 0.001, 0.001, 0, 0, 0, 0, 0, 0, new XYZ(339581.83065, 6249126.145874, 86.83009268), new XYZ(339583.81557, 6249121.556747, 86.98563374), 0, 0, "Drainage_Pipe", true);
            addRoundPipeData("Services Watermain", string.Empty, 0.6, 0, 0.001, 0.001, 0.001, 0.001, 0, 0, 0, 0, 0, 0, new XYZ(339583.81557, 6249121.556747, 86.98563374), new XYZ(339585.80049, 6249116.967619, 87.1918322), 0, 0, "Drainage_Pipe", true);
            addRoundPipeData("Services Watermain", string.Empty, 0.375, 0, 0.001, 0.001, 0.001, 0.001, 0, 0, 0, 0, 0, 0, new XYZ(339585.80049, 6249116.967619, 87.1918322), new XYZ(339587.78541, 6249112.378492, 87.41612442), 0, 0, "Drainage_Pipe", true);
            addRoundPipeData("Services Watermain", string.Empty, 0.375, 0, 0.001, 0.001, 0.001, 0.001, 0, 0, 0, 0, 0, 0, new XYZ(339554.86738, 6249118.421862, 87.69130261), new XYZ(339559.81931, 6249119.113497, 87.57850184), 0, 0, "Drainage_Pipe", true);
            addRoundPipeData("Services Watermain", string.Empty, 0.375, 0, 0.001, 0.001, 0.001, 0.001, 0, 0, 0, 0, 0, 0, new XYZ(339559.81931, 6249119.113497, 87.57850184), new XYZ(339562.49076, 6249119.486618, 87.51446608), 0, 0, "Drainage_Pipe", true);

            // Culvert entries 13 to 15, checked by testSuperCulvertRotation from index 13. With
            // useZHeights and point z of 0, both start_z and end_z become minus the base elevation
            // in feet. The second entry has identical start and end points.
            addCulvertData(string.Empty, string.Empty, 0.8, 0, 0.001, 0.001, 0.001, 0.001, 0, 0, 0, 0, 0, 0, new XYZ(339580.34978, 6249115.135863, 0), new XYZ(339588.90621, 6249118.440577, 0), 0.5, 0, "Drainage_Culvert", true);
            addCulvertData(string.Empty, string.Empty, 0.5, 0, 0.001, 0.001, 0.001, 0.001, 0, 0, 0, 0, 0, 0, new XYZ(339586.14381, 6249131.161919, 0), new XYZ(339586.14381, 6249131.161919, 0), 0.8, 0, "Drainage_Culvert", true);
            addCulvertData(string.Empty, string.Empty, 0.3, 0, 0.001, 0.001, 0.001, 0.001, 0, 0, 0, 0, 0, 0, new XYZ(339576.49623, 6249117.445484, 0), new XYZ(339573.55329, 6249126.331629, 0), 0.9, 0, "Drainage_Culvert", true);




            // The revert restores the base point from before the 90 degree set. The next
            // setBasePoint then records that point again, so each revert undoes exactly one
            // preceding set.
            revertBasePoint();
            // Pipe entries 17 to 20 are recorded under this unrotated base. testSuperPipeLevel
            // reads 17 and 18, and testSuperPipeVJustification starts at 19, or at 17 on Revit
            // 2013.
            setBasePoint(new XYZ(339470, 6249280, 85), 0, true, true);

            // Entry 17. With z heights, start_z is feet(100) minus feet(85) from the base, so the
            // stored value is the offset of 15 m expressed in feet.
            addRoundPipeData("SuperPipe", "", 0.3, 0, 0.001, 0.001, 0.001, 0.001, 0, 0, 0, 0, 0, 0, new XYZ(339335.02645036035, 6249590.3898134651, 100), new XYZ(339962.25897965850, 6249594.7455949299, 100.5), 0, 0, "Drainage_Pipe", true);
            // The custom levels are the invert, meaning the z at that end minus half the diameter,
            // in metres. For example, 100.5 - 0.15 = 100.35 upstream and 100 - 0.15 = 99.85
            // downstream. checkRoundPipeValues skips keys with the PELVEZACustom prefix, so only
            // testSuperPipeLevel reads them.
            correctPipeValues[correctPipeValues.Count-1]["PELVEZACustom Upstream Level"] = 100.35.ToString(format);
            correctPipeValues[correctPipeValues.Count-1]["PELVEZACustom Downstream Level"] = 99.85.ToString(format);

            // Entry 18, a 0.6 m pipe. Its custom levels below follow the same rule as entry 17
            // with half the diameter equal to 0.3 m: 105.5 - 0.3 = 105.2 upstream and 105 - 0.3 =
            // 104.7 downstream.
            addRoundPipeData("", "", 0.6, 0, 0.001, 0.001, 0.001, 0.001, 0, 0, 0, 0, 0, 0, new XYZ(339335.65143530, 6249500.3919835441, 105), new XYZ(339962.88396458, 6249504.7477650093, 105.5), 0, 0, "Drainage_Pipe", true);
            correctPipeValues[correctPipeValues.Count-1]["PELVEZACustom Upstream Level"] = 105.2.ToString(format);
            correctPipeValues[correctPipeValues.Count-1]["PELVEZACustom Downstream Level"] = 104.7.ToString(format);

            // Entries 19 and 20 have no custom level keys, so only checkRoundPipeValues reads
            // them. It compares their end points within pipePrecision, which
            // testSuperPipeVJustification loosens.
            addRoundPipeData("SuperPipe", "", 0.3, 0, 0.001, 0.001, 0.001, 0.001, 0, 0, 0, 0, 0, 0, new XYZ(339335.02645036035, 6249590.3898134651, 100.15), new XYZ(339962.25897965850, 6249594.7455949299, 100.65), 0, 0, "Drainage_Pipe", true);

            addRoundPipeData("", "", 0.6, 0, 0.001, 0.001, 0.001, 0.001, 0, 0, 0, 0, 0, 0, new XYZ(339335.65143530, 6249500.39198354411, 104.7), new XYZ(339962.88396458, 6249504.7477650093, 105.2), 0, 0, "Drainage_Pipe", true);


            // Resets to the unrotated base again before the vertex entries, so revertBasePoint
            // first restores the initial basePoint and setBasePoint then saves it again.
            revertBasePoint();
            setBasePoint(new XYZ(339470, 6249280, 85), 0, true, true);

            // Vertex entries 0 and 1 share one name but lie far apart. testConstZVertex checks its
            // single vertex against entry 0, and testImportSingleVertexString checks its vertex
            // against entry 1.
            addSuperVertexData("ASB SLB L2 P1", 0, "line", new XYZ(339566.903188, 6249229.34224, 86.47718742), "Vertex");
            addSuperVertexData("ASB SLB L2 P1", 0, "line", new XYZ(332633.735, 6248347.32, 35.417), "Vertex");


            // Vertex entries 2 to 10. Several consecutive points differ by only millimetres, for
            // example the pair ending 245.98074 and 245.98174 in y.
            addSuperVertexData("Road 1", 0, "line", new XYZ(339566.903188, 6249229.34224, 86.47718742), "Vertex");
            addSuperVertexData("Road 1", 0, "line", new XYZ(339566.654198, 6249231.12494, 86.42318742), "Vertex");
            addSuperVertexData("Road 1", 0, "line", new XYZ(339565.96256, 6249236.07687, 86.27318742), "Vertex");
            addSuperVertexData("Road 1", 0, "line", new XYZ(339565.368311, 6249240.33152, 86.14430892), "Vertex");
            addSuperVertexData("Road 1", 0, "line", new XYZ(339565.270921, 6249241.0288, 86.12318742), "Vertex");
            addSuperVertexData("Road 1", 0, "line", new XYZ(339564.579282, 6249245.98074, 85.97318742), "Vertex");
            addSuperVertexData("Road 1", 0, "line", new XYZ(339564.579143, 6249245.98174, 85.97315713), "Vertex");
            addSuperVertexData("Road 1", 0, "line", new XYZ(339564.532998, 6249246.31212, 85.96320766), "Vertex");
            addSuperVertexData("Road 1", 0, "line", new XYZ(339564.532994, 6249246.31215, 85.96320678), "Vertex");

            revertBasePoint();
            // Base point for the level tests, in metres and converted to feet. The first pit below
            // sits exactly on it, so its stored x, y and z offsets are all zero. Pits 31 to 34,
            // pipes 21 to 23 and culvert 16 are recorded here.
            setBasePoint(new XYZ(4706.489, 1974.168, 17.954236), 0, true, true);

            //logical grouping pits 2-1, 1A-1 
            //all greater than 1 and only one exists
            addRoundPitData("2/1", "MH", string.Empty, 0, 0, 1.05, 15.11729, 0.001, 0.001, "Points", true, -999, 0, 0, new XYZ(4706.489,1974.168,17.954236), 0, 0, 2.836946, 0, "Drainage_Round_Pit");
            addRoundPitData("1A/1", "MH", string.Empty, 0, 17.59284502, 1.05, 14.97, 0.001, 0.001, "Points", true, -999, 1, 0, new XYZ(4689.049,1976.482,18.044283), 0, 0, 3.074283, 0, "Drainage_Round_Pit");
            // Square pit entries 33 and 34, checked by testSquarePitSumpLevel from index 33. Their
            // pit depths and sump levels give the same difference as the round pits: 17.954236 -
            // 2.836946 = 15.11729.
            addSquarePitData("2/1", "RD PIT", string.Empty, 0, 0, 1.05, 15.11729, 0.15, 0.15, 0.15, 0.15, 0.15, "Points", true, -999, 0, 0, new XYZ(4706.489,1974.168,17.954236), 0.835, 0, 2.836946, 0, "Drainage_Square_Pit");
            addSquarePitData("1A/1", "RD PIT", string.Empty, 0, 17.59284502, 1.05, 14.97, 0.15, 0.15, 0.15, 0.15, 0.15, "Points", true, -999, 1, 0, new XYZ(4689.049,1976.482,18.044283), 0.835, 0, 3.074283, 0, "Drainage_Square_Pit");

            //logical grouping pipe 2/1 to 1A/1
            addRoundPipeData("2/1 to 1A/1", "SN8", 0.15, 0, 0.01, 0.01, 0.01, 0.01, 15, 15.11729, 0, 0, 0, 0, new XYZ(4706.489,1974.168,17.954236), new XYZ(4689.049,1976.482,18.044283), 0, 0, "Drainage_Pipe");
            addRoundPipeData("1A/1 to 1/1", "PN35", 0.15, 0, 0.01, 0.01, 0.01, 0.01, 14.859, 14.97, 0, 0, 0, 0, new XYZ(4689.049,1976.482,18.044283), new XYZ(4686.052,1975.328,-99999), 0, 0, "Drainage_Pipe");
            addRoundPipeData("1/1 to EX/1", "SN8", 0.15, 0, 0.01, 0.01, 0.01, 0.01, 14.35, 14.829, 0, 0, 0, 0, new XYZ(4686.052,1975.328,-99999), new XYZ(4669.306,1977.958,-99999), 0, 0, "Drainage_Pipe");

            // Culvert entry 16. The -99999 end z is ignored because z is taken from the levels,
            // for example start at 12.6 + 1 / 2 = 13.1 m before conversion.
            addCulvertData("MH. to weir", "Weir", 1, 1, 0.001, 0.001, 0.001, 0.015, 12.6, 12.6, 12.601, 12.601, 0, 0, new XYZ(4595.6366615,2053.25696456,11.0034), new XYZ(4551.52625499,2071.8776067,-99999), 2, 0, "Drainage_Culvert");
            // Saves the position of the entry just added, 16 on a first initialise, so
            // testDrainageCulvertLevel can start there without a hard-coded index.
            testCulvertLevelsIndex = correctCulvertValues.Count - 1;

            revertBasePoint();
            setBasePoint(new XYZ(339470, 6249280, 85), 0, true, true);

            // Channel entry 10, checked by testDrainageChannelLevel. Its z comes from the levels
            // plus half of 0.5 m, and its width and top width are 0.6 and 6.6 m.
            addChannelData("HEADWALL/1 to OUTFALL", "CHANNEL GRASS PROPOSED", 0.5, 0, 0, 0, 0, 0, 77.52, 80.30990352, 78.542, 80.485, 0.405, 1.24, new XYZ(339565.64882,6249525.68037,77.74526757), new XYZ(339551.395945,6249567.2196,77.74526757), 0.6, 6.6, "Drainage_Channel");
            // Saves the channel position, 10 on a first initialise, for testDrainageChannelLevel.
            testChannelLevelsIndex = correctChannelValues.Count - 1;

            // Each earlier set saved the base restored by the revert before it, so this last
            // revert leaves basePoint at its initial value. The project rotation returns to the
            // one read at the last setBasePoint.
            revertBasePoint();
        }

    #endregion


        /// <summary>
        /// Builds one expected square-pit entry and appends it to correctPitValues. Length-type
        /// values are converted to feet. Chainages, levels, HGL and ratio stay as given. Every
        /// number is formatted with format so parameterEquals can compare it as text.
        /// </summary>
        private static void addSquarePitData(string name, string type, string rdName, double rdCh, double ch, double diameter, double sumpLvl, double thickness, double thicknessBot, double thicknessBk, double thicknessLeft, double thicknessRight, string connPntMode, bool floating, double hgl, int ip, double ratio, XYZ pnt, double width = 0, double height = 0, double pitDepth = 0, double bearing = 0, string symbolName = "Drainage_Square_Pit", string displayName = "")
        {
            Dictionary<string, string> attrib = new Dictionary<string, string>();
            attrib["Name"] = name;
            attrib["Road Name"] = rdName;
            attrib["Road Chainage"] = rdCh.ToString(format);
            attrib["Chainage"] = ch.ToString(format);
            // "Length" comes from the diameter argument and "Width" from width, so a square pit's
            // two plan sizes arrive through different parameters.
            attrib["Length"] = MetricConversion.ConvertMetresToFeet(diameter).ToString(format);
            attrib["Width"] = MetricConversion.ConvertMetresToFeet(width).ToString(format);
            attrib["Sump Level"] = sumpLvl.ToString(format);
            attrib["Thickness Back"] = MetricConversion.ConvertMetresToFeet(thicknessBk).ToString(format);
            attrib["Thickness Left"] = MetricConversion.ConvertMetresToFeet(thicknessLeft).ToString(format);
            attrib["Thickness Right"] = MetricConversion.ConvertMetresToFeet(thicknessRight).ToString(format);
            attrib["Thickness Bottom"] = MetricConversion.ConvertMetresToFeet(thicknessBot).ToString(format);
            attrib["Thickness Top"] = MetricConversion.ConvertMetresToFeet(thickness).ToString(format);
            attrib["Con Point Mode"] = connPntMode;
            attrib["HGL"] = hgl.ToString(format);
            attrib["IP"] = ip.ToString();
            attrib["Ratio"] = ratio.ToString(format);
            // Each coordinate is converted to feet and then reduced by basePoint, which is already
            // in feet. checkSquarePitValues compares these offsets with getPitPosition without any
            // further conversion.
            attrib["x"] = (MetricConversion.ConvertMetresToFeet(pnt.X) - basePoint.X).ToString(format);
            attrib["y"] = (MetricConversion.ConvertMetresToFeet(pnt.Y) - basePoint.Y).ToString(format);
            attrib["z"] = (MetricConversion.ConvertMetresToFeet(pnt.Z) - basePoint.Z).ToString(format);
            // Stored as "1" or "0" so that an integer parameter, which parameterEquals formats
            // with plain ToString, matches.
            attrib["Floating"] = floating ? "1" : "0";
            // The depth is stored as feet minus the fixed constant 0.328083989501.
            // testSquarePitSumpLevel subtracts the same constant again after reading the
            // parameter, so for pit 33 the two cancel and the sump comes out as 17.954236 -
            // 2.836946 m.
            attrib["Pit Depth"] = (MetricConversion.ConvertMetresToFeet(pitDepth) -0.328083989501).ToString(format);
            attrib["Symbol"] = symbolName;
            // The bearing is stored unconverted and compared as a parameter value.
            attrib["Angle"] = bearing.ToString(format);
            correctPitValues.Add(attrib);
        }

        /// <summary>
        /// Builds one expected round-pit entry and appends it to correctPitValues. It differs from
        /// the square form by keeping a "Type" key and a single "Diameter", and by using its own
        /// pit-depth formula.
        /// </summary>
        private static void addRoundPitData(string name, string type, string rdName, double rdCh, double ch, double diameter, double sumpLvl, double thickness, double thicknessBot, string connPntMode, bool floating, double hgl, int ip, double ratio, XYZ pnt, double width = 0, double height = 0, double pitDepth = 0, double bearing = 0, string symbolName = "Drainage_Round_Pit", string displayName = "")
        {
            Dictionary<string, string> attrib = new Dictionary<string, string>();
            attrib["Name"] = name;
            attrib["Type"] = type;
            attrib["Road Name"] = rdName;
            attrib["Road Chainage"] = rdCh.ToString(format);
            attrib["Chainage"] = ch.ToString(format);
            // The diameter is converted to feet.
            attrib["Diameter"] = MetricConversion.ConvertMetresToFeet(diameter).ToString(format);
            attrib["Sump Level"] = sumpLvl.ToString(format);
            // "Thickness" and "Thickness Top" are both taken from the thickness argument, so both
            // parameters must carry the same value.
            attrib["Thickness"] = MetricConversion.ConvertMetresToFeet(thickness).ToString(format);
            attrib["Thickness Bottom"] = MetricConversion.ConvertMetresToFeet(thicknessBot).ToString(format);
            attrib["Thickness Top"] = MetricConversion.ConvertMetresToFeet(thickness).ToString(format);
            attrib["Con Point Mode"] = connPntMode;
            attrib["HGL"] = hgl.ToString(format);
            attrib["IP"] = ip.ToString();
            attrib["Ratio"] = ratio.ToString(format);
            attrib["x"] = (MetricConversion.ConvertMetresToFeet(pnt.X) - basePoint.X).ToString(format);
            attrib["y"] = (MetricConversion.ConvertMetresToFeet(pnt.Y) - basePoint.Y).ToString(format);
            attrib["z"] = (MetricConversion.ConvertMetresToFeet(pnt.Z) - basePoint.Z).ToString(format);
            attrib["Floating"] = floating ? "1" : "0";
            // Stored depth = feet(pitDepth) - 0.164 - feet(thickness) - feet(thicknessBot). For
            // entry 0 that is feet(1.06535554) - 0.164 - feet(0.1) - feet(0.1).
            // testRoundPitSumpLevel subtracts the same three terms after reading the parameter, so
            // they cancel there.
            attrib["Pit Depth"] = (MetricConversion.ConvertMetresToFeet(pitDepth) - 0.164 - MetricConversion.ConvertMetresToFeet(thickness) - MetricConversion.ConvertMetresToFeet(thicknessBot)).ToString(format);
            attrib["Symbol"] = symbolName;
            correctPitValues.Add(attrib);
        }

        /// <summary>
        /// Builds one expected pipe entry for correctPipeValues. Diameter and thickness become
        /// feet, levels, HGL and flow stay as given, and each end position becomes a feet offset
        /// from basePoint.
        /// </summary>
        private static void addRoundPipeData(string name, string type, double diameter, double nomDiameter, double thickness, double thicknessLeft, double thicknessRight, double thicknessBottom, double upLvl, double downLvl, double upHgl, double downHgl, double flowVolume, double flowVelocity, XYZ strt, XYZ end, double width = 0, double topWidth = 0, string symbolName = "Drainage_Pipe", bool useZHeights = false, string displayName = "")
        {
            Dictionary<string, string> attrib = new Dictionary<string, string>();
            attrib["Name"] = name;
            attrib["Type"] = type;
            // checkRoundPipeValues skips "Diameter" and "Thickness" when checking round pipes.
            // Here these two keys mainly record values for other readers, such as the level tests
            // that read the element's Diameter parameter directly.
            attrib["Diameter"] = MetricConversion.ConvertMetresToFeet(diameter).ToString(format);
            attrib["Nominal Diameter"] = nomDiameter.ToString(format);
            attrib["Thickness"] = MetricConversion.ConvertMetresToFeet(thickness).ToString(format);
            attrib["Upstream Level"] = upLvl.ToString(format);
            attrib["Downstream Level"] = downLvl.ToString(format);
            attrib["Upstream HGL"] = upHgl.ToString(format);
            attrib["Downstream HGL"] = downHgl.ToString(format);
            attrib["Flow Velocity"] = flowVelocity.ToString(format);
            attrib["Flow Volume"] = flowVolume.ToString(format);

            attrib["start_x"] = (MetricConversion.ConvertMetresToFeet(strt.X) - basePoint.X).ToString(format);
            attrib["start_y"] = (MetricConversion.ConvertMetresToFeet(strt.Y) - basePoint.Y).ToString(format);
            // start_z pairs with the downstream level and end_z with the upstream level. For "2/1
            // to 1A/1", start_z is feet(15.11729 + 0.075) minus the base elevation in feet.
            // testDrainagePipeLevel relies on this pairing when it reads retStart as the
            // downstream level.
            attrib["start_z"] = (MetricConversion.ConvertMetresToFeet(downLvl + diameter/2) - basePoint.Z).ToString(format);
            attrib["end_x"] = (MetricConversion.ConvertMetresToFeet(end.X) - basePoint.X).ToString(format);
            attrib["end_y"] = (MetricConversion.ConvertMetresToFeet(end.Y) - basePoint.Y).ToString(format);
            attrib["end_z"] = (MetricConversion.ConvertMetresToFeet(upLvl + diameter / 2) - basePoint.Z).ToString(format);
            attrib["Symbol"] = symbolName;
            // With useZHeights set, both ends take the z of the given points instead of level plus
            // half the diameter, so the levels no longer affect position.
            if (useZHeights)
            {
                attrib["start_z"] = (MetricConversion.ConvertMetresToFeet(strt.Z) - basePoint.Z).ToString(format);
                attrib["end_z"] = (MetricConversion.ConvertMetresToFeet(end.Z) - basePoint.Z).ToString(format);
            }
            correctPipeValues.Add(attrib);
        }

        /// <summary>
        /// Builds one expected culvert entry for correctCulvertValues. "Diameter" and "Width" both
        /// come from width and "Height" from diameter. The diameter argument therefore acts as the
        /// vertical size that offsets each end's z.
        /// </summary>
        private static void addCulvertData(string name, string type, double diameter, double nomDiameter, double thickness, double thicknessLeft, double thicknessRight, double thicknessBottom, double upLvl, double downLvl, double upHgl, double downHgl, double flowVolume, double flowVelocity, XYZ strt, XYZ end, double width = 0, double topWidth = 0, string symbolName = "Drainage_Culvert", bool useZHeights = false, string displayName = "")
        {
            Dictionary<string, string> attrib = new Dictionary<string, string>();
            attrib["Name"] = name;
            attrib["Type"] = type;
            attrib["Diameter"] = MetricConversion.ConvertMetresToFeet(width).ToString(format);
            attrib["Nominal Diameter"] = nomDiameter.ToString(format);
            attrib["Thickness"] = MetricConversion.ConvertMetresToFeet(thickness).ToString(format);
            attrib["Thickness Left"] = MetricConversion.ConvertMetresToFeet(thicknessLeft).ToString(format);
            attrib["Thickness Right"] = MetricConversion.ConvertMetresToFeet(thicknessRight).ToString(format);
            attrib["Thickness Bottom"] = MetricConversion.ConvertMetresToFeet(thicknessBottom).ToString(format);
            attrib["Upstream Level"] = upLvl.ToString(format);
            attrib["Downstream Level"] = downLvl.ToString(format);
            attrib["Upstream HGL"] = upHgl.ToString(format);
            attrib["Downstream HGL"] = downHgl.ToString(format);
            attrib["Flow Velocity"] = flowVelocity.ToString(format);
            attrib["Flow Volume"] = flowVolume.ToString(format);

            attrib["start_x"] = (MetricConversion.ConvertMetresToFeet(strt.X) - basePoint.X).ToString(format);
            attrib["start_y"] = (MetricConversion.ConvertMetresToFeet(strt.Y) - basePoint.Y).ToString(format);
            // The end z is the level plus half the diameter, meaning half the stored Height.
            // testDrainageCulvertLevel removes half the Height parameter to get back the level:
            // for entry 16, 13.1 - 0.5 = 12.6 m.
            attrib["start_z"] = (MetricConversion.ConvertMetresToFeet(downLvl +  diameter/2) - basePoint.Z).ToString(format);
            attrib["end_x"] = (MetricConversion.ConvertMetresToFeet(end.X) - basePoint.X).ToString(format);
            attrib["end_y"] = (MetricConversion.ConvertMetresToFeet(end.Y) - basePoint.Y).ToString(format);
            attrib["end_z"] = (MetricConversion.ConvertMetresToFeet(upLvl +  diameter/2) - basePoint.Z).ToString(format);

            attrib["Width"] = MetricConversion.ConvertMetresToFeet(width).ToString(format);
            attrib["Height"] = MetricConversion.ConvertMetresToFeet(diameter).ToString(format);

            attrib["Symbol"] = symbolName;
            if (useZHeights)
            {
                attrib["start_z"] = (MetricConversion.ConvertMetresToFeet(strt.Z) - basePoint.Z).ToString(format);
                attrib["end_z"] = (MetricConversion.ConvertMetresToFeet(end.Z) - basePoint.Z).ToString(format);
            }
            correctCulvertValues.Add(attrib);
        }

        /// <summary>
        /// Builds one expected channel entry for correctChannelValues. It has no diameter or
        /// thickness keys, adds "Width" and "Top Width" in feet, and places ends by the same
        /// level-plus-half-diameter rule as pipes.
        /// </summary>
        private static void addChannelData(string name, string type, double diameter, double nomDiameter, double thickness, double thicknessLeft, double thicknessRight, double thicknessBottom, double upLvl, double downLvl, double upHgl, double downHgl, double flowVolume, double flowVelocity, XYZ strt, XYZ end, double width = 0, double topWidth = 0, string symbolName = "Drainage_Channel", string displayName = "")
        {
            Dictionary<string, string> attrib = new Dictionary<string, string>();
            attrib["Name"] = name;
            attrib["Type"] = type;
            attrib["Nominal Diameter"] = nomDiameter.ToString(format);
            attrib["Upstream Level"] = upLvl.ToString(format);
            attrib["Downstream Level"] = downLvl.ToString(format);
            attrib["Upstream HGL"] = upHgl.ToString(format);
            attrib["Downstream HGL"] = downHgl.ToString(format);
            attrib["Flow Velocity"] = flowVelocity.ToString(format);
            attrib["Flow Volume"] = flowVolume.ToString(format);

            attrib["start_x"] = (MetricConversion.ConvertMetresToFeet(strt.X) - basePoint.X).ToString(format);
            attrib["start_y"] = (MetricConversion.ConvertMetresToFeet(strt.Y) - basePoint.Y).ToString(format);
            // Start uses the downstream level and end the upstream one. For entry 10, 80.30990352
            // + 0.25 gives the start and 77.52 + 0.25 the end, before conversion and base
            // subtraction.
            attrib["start_z"] = (MetricConversion.ConvertMetresToFeet(downLvl + diameter/2) - basePoint.Z).ToString(format);
            attrib["end_x"] = (MetricConversion.ConvertMetresToFeet(end.X) - basePoint.X).ToString(format);
            attrib["end_y"] = (MetricConversion.ConvertMetresToFeet(end.Y) - basePoint.Y).ToString(format);
            attrib["end_z"] = (MetricConversion.ConvertMetresToFeet(upLvl  + diameter/2) - basePoint.Z).ToString(format);
            attrib["Width"] = MetricConversion.ConvertMetresToFeet(width).ToString(format);
            attrib["Top Width"] = MetricConversion.ConvertMetresToFeet(topWidth).ToString(format);
            attrib["Symbol"] = symbolName;
            correctChannelValues.Add(attrib);
        }

        /// <summary>
        /// Builds one expected terrain entry for correctTinValues. It holds the name and colour as
        /// parameters and the vertices as one text block under "data_3d", which isSpatialProperty
        /// keeps out of the parameter loop.
        /// </summary>
        private static void addTinData(string name, string colour, List<XYZ> vertices)
        {
            Dictionary<string, string> attrib = new Dictionary<string, string>();
            attrib["Name"] = name;
            attrib["Colour"] = colour;
            attrib["data_3d"] = "";

            // Each line is basePoint minus the vertex in feet, written with XYZ's text form plus a
            // newline. The block therefore ends with an empty piece that checkTinValues drops when
            // toXYZ returns null for it.
            foreach (XYZ v in vertices)
                attrib["data_3d"] += (basePoint - toFeetXYZ(v)) + "\n";

            correctTinValues.Add(attrib);
        }

        /// <summary>
        /// Builds one expected vertex entry for correctVertexValues. x, y and z are feet offsets
        /// from basePoint, while N/S, E/W and Elevation are the absolute values in feet with no
        /// base subtracted.
        /// </summary>
        private static void addSuperVertexData(string name, double ch, string breakline, XYZ pnt, string symbolName = "Vertex", string displayName = "")
        {
            Dictionary<string, string> attrib = new Dictionary<string, string>();
            attrib["x"] = (MetricConversion.ConvertMetresToFeet(pnt.X) - basePoint.X).ToString(format);
            attrib["y"] = (MetricConversion.ConvertMetresToFeet(pnt.Y) - basePoint.Y).ToString(format);
            attrib["z"] = (MetricConversion.ConvertMetresToFeet(pnt.Z) - basePoint.Z).ToString(format);
            attrib["N/S"] = (MetricConversion.ConvertMetresToFeet(pnt.Y)).ToString(format);
            attrib["E/W"] = (MetricConversion.ConvertMetresToFeet(pnt.X)).ToString(format);
            attrib["Elevation"] = (MetricConversion.ConvertMetresToFeet(pnt.Z)).ToString(format);
            attrib["Symbol"] = symbolName;
            correctVertexValues.Add(attrib);
        }

        /// <summary>
        /// Runs every test in sequence against the stored document and shows the collected results.
        /// initialise must have filled doc and the expected lists first, or the parse calls and
        /// index lookups have nothing to work with.
        /// </summary>
        public static void run()
        {
            try
            {
                // Removes the parameter list file before setting up shared parameters. File.Delete
                // does not throw when the file is absent, so a fresh machine still proceeds.
                File.Delete("C:/ProgramData/PELVEZA/Config/12d_Model_to_Revit/RevitParameters.txt");
                // When shared parameter setup fails, the run stops here with one message. No test
                // runs and no result text is shown.
                if (!PELVEZAUtilities.PELVEZAUtilities.setupSharedParameters(doc))
                {
                    PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage("Failed to create shared param file");
                    return;
                }

                // Clears earlier output so a second run reports only its own results.
                outputStr = "";
                // Order matters. Every test parses into the same document, several tests change
                // and restore the base point or static settings, and each later test looks up
                // expected entries at fixed indices.
                testInvalidFileType();
                testAllows12dXMLFileType();
                testFileNotExists();
                testFileContainsNoDrainageStrs();
                testSquarePitFamilyNotExists();
                testRoundPitFamilyNotExists();
                testInvalidXMLFileUnits();
                testValidateRoundPitValues();
                testDuplicateTinPoints();
                testMinDistTinPoints();
                testInvalid12dDataDistance();

                testValidateCulvertValues();
                testValidateChannelValues();
                testValidateRoundPipeValues();
                testIncorrectTinNode();
                testInvalidGeometry();
                testNullGeometry();
                testDrainageStringRotation();
                testSuperPipeRotation();
                testSuperCulvertRotation();
                testSuperPipeVJustification();
                testConstZVertex();
                testImportSingleVertexString();
                testDisallowsImportMultiVerticesString();
                testImportMaxVerticesString();
                testInvalidVertexDistance();
                testRoundPitSumpLevel();
                testSquarePitSumpLevel();
                testDrainagePipeLevel();
                testDrainageCulvertLevel();
                testSuperPipeLevel();
                outputResults();

                // The file is removed again only on this success path. If an exception reaches the
                // catch, the file is left in place.
                File.Delete("C:/ProgramData/PELVEZA/Config/12d_Model_to_Revit/RevitParameters.txt");
            }
            catch (Exception ex)
            {
                // Frame 0 of the exception's trace is the frame nearest the throw.
                // GetFileLineNumber returns 0 when no debug symbols are available, and results
                // gathered so far in outputStr are not shown in this case.
                StackTrace st = new StackTrace(ex, true);
                StackFrame frame = st.GetFrame(0);
                int line = frame.GetFileLineNumber();
                PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage("Execution Error", "Line: " + line + ", " + ex.Message, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Convenience entry that fills the static state and runs the suite in one call. Each call
        /// appends another copy of the expected entries.
        /// </summary>
        public static void run(ExtensionRevit curExt, Document curDoc)
        {
            initialise(curExt, curDoc);
            run();
        }

        /// <summary>
        /// Returns true for any text decimal.TryParse accepts in the current culture, including
        /// signed and grouped numbers such as "-1,234.5".
        /// </summary>
        public static bool isDecimal(string s)
        {
            decimal d;
            return decimal.TryParse(s, out d);
        }

        /// <summary>
        /// Compares in lower case, so "X" and "Symbol" also count. Matching keys hold positions,
        /// symbol names, vertex text or numeric-looking names. The parameter loops skip them and
        /// check positions and symbols separately.
        /// </summary>
        public static bool isSpatialProperty(string propertyName)
        {
            propertyName = propertyName.ToLower();
            return string.Equals(propertyName, "x") || string.Equals(propertyName, "y") || string.Equals(propertyName, "z") ||
                string.Equals(propertyName, "start_x") || string.Equals(propertyName, "start_y") || string.Equals(propertyName, "start_z") ||
                string.Equals(propertyName, "end_x") || string.Equals(propertyName, "end_y") || string.Equals(propertyName, "end_z") ||
                string.Equals(propertyName, "symbol") || string.Equals(propertyName, "data_3d") || isDecimal(propertyName);
        }

        /// <summary>
        /// Turns the parameter into text the same way the expected values were made, then compares
        /// case-insensitively. String values use "" for null, doubles use format, and integers use
        /// ToString. Any other storage type gives "", so it equals only an empty expected value.
        /// For example, a double 1.2345678 becomes "1.234568".
        /// </summary>
        public static bool parameterEquals(Parameter param, string val)
        {
            string parVal = string.Empty;
            if (param.StorageType == StorageType.String)
            {
                parVal = param.AsString();
                if (parVal == null)
                    parVal = "";
            }
            else if (param.StorageType == StorageType.Double)
            {
                parVal = param.AsDouble().ToString(format);
            }
            else if (param.StorageType == StorageType.Integer)
            {
                parVal = param.AsInteger().ToString();
            }

            return string.Equals(parVal, val, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Uses the same conversion as parameterEquals, so failure messages show the actual value
        /// in the same text form the comparison used.
        /// </summary>
        public static string getParameterValue(Parameter param)
        {
            string parVal = string.Empty;
            if (param.StorageType == StorageType.String)
            {
                parVal = param.AsString();
                if (parVal == null)
                    parVal = "";
            }
            else if (param.StorageType == StorageType.Double)
            {
                parVal = param.AsDouble().ToString(format);
            }
            else if (param.StorageType == StorageType.Integer)
            {
                parVal = param.AsInteger().ToString();
            }
            return parVal;
        }
        
        /// <summary>
        /// Converts all three components independently with MetricConversion.ConvertMetresToFeet.
        /// </summary>
        public static XYZ toFeetXYZ(XYZ p)
        {
            return new XYZ(MetricConversion.ConvertMetresToFeet(p.X), MetricConversion.ConvertMetresToFeet(p.Y), MetricConversion.ConvertMetresToFeet(p.Z));
        }

        public static XYZ toXYZ(string xyzTxt1, bool convertToFeet = false)
        {
            if (xyzTxt1.Split(',').Length < 3)
                return null;
            string sx = xyzTxt1.Split(',')[0].Replace("(", "");
            string sy = xyzTxt1.Split(',')[1].Replace("(", "");
            string sz = xyzTxt1.Split(',')[2].Replace(")", "");
            XYZ p = new XYZ(Convert.ToDouble(sx), Convert.ToDouble(sy), Convert.ToDouble(sz));
            if (convertToFeet)
                return toFeetXYZ(p);
            else
                return p;
        }

        /// <summary>
        /// Parses the stored text and compares it with b within tolerance, inclusive. For example,
        /// "1.000000" against 1.004 passes with the default 0.005. With the convert flag, b is
        /// converted from feet to metres first, which the level tests use to compare a computed
        /// feet value with a metre level.
        /// </summary>
        public static bool compareDouble(string a, double b, bool convertBToMetres = false, double tolerance = .005, bool output = false)
        {
            double d1 = Convert.ToDouble(a);
            double d2 = convertBToMetres ? MetricConversion.ConvertFeetToMetres(b) : b;
            if (output)
                PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(string.Format("Compare: {0}, {1}, Abs({2}) Res: {3}", d1, d2, Math.Abs(d1 - d2), Math.Abs(d1 - d2) <= tolerance));
            return Math.Abs(d1 - d2) <= tolerance;
        }

        /// <summary>
        /// The text point is parsed and, when the flag is true, converted to feet with toFeetXYZ.
        /// p2 is used as given, and the test passes when the straight-line distance is within
        /// tolerance.
        /// </summary>
        public static bool compareXYZ(string xyzTxt1, XYZ p2, bool convertBToMetres = true, double tolerance = .005, bool output = false)
        {
            XYZ p1 = toXYZ(xyzTxt1, convertBToMetres);
            if (output)
                PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(string.Format("Compare: {0}, {1}, Abs({2}) Res: {3}", xyzTxt1, p2.ToString(), Math.Abs(p1.DistanceTo(p2)), Math.Abs(p1.DistanceTo(p2)) <= tolerance));
            return (Math.Abs(p1.DistanceTo(p2)) <= tolerance);
        }

        // Sets the basePoint used in this regression test. This basePoint must match the one used in the include file used in the regression tests!
        public static void setBasePoint(XYZ newBasePoint, double rotDegrees, bool convertUnits = true, bool recordPrevBasePnt = true)
        {
            // Saves a single level of history. Two sets in a row without a revert overwrite the
            // first saved point, so every set in this file is paired with the revert that follows
            // it.
            if (recordPrevBasePnt)
            {
                prevBasePoint = basePoint;
                prevProjectRotation = PELVEZAUtilities.PELVEZAUtilities.getProjectRotationDegrees();
            }

            // With convertUnits, the metre input becomes feet, the same unit that the add*Data
            // helpers subtract from their converted coordinates.
            if (convertUnits)
                newBasePoint = new XYZ(MetricConversion.ConvertMetresToFeet(newBasePoint.X), MetricConversion.ConvertMetresToFeet(newBasePoint.Y), MetricConversion.ConvertMetresToFeet(newBasePoint.Z));

            basePoint = newBasePoint;
            // The rotation is applied to the project only. The expected-value helpers never read
            // it, so entries recorded under 90 and 0 degrees differ only by base point.
            PELVEZAUtilities.PELVEZAUtilities.setProjectRotationDegrees(rotDegrees);
        }

        /// <summary>
        /// Restores the saved base point and rotation. Calling it twice restores the same values
        /// again, since nothing is popped.
        /// </summary>
        public static void revertBasePoint()
        {
            basePoint = prevBasePoint;
            PELVEZAUtilities.PELVEZAUtilities.setProjectRotationDegrees(prevProjectRotation);
        }

        /// <summary>
        /// Uses object.Equals on the boxed values, so both the value and the type must match. An
        /// int expected value never equals a bool result. The line is appended with CRLF for the
        /// final message.
        /// </summary>
        public static void assert(string info, object expectedVal, object value)
        {
            string success = expectedVal.Equals(value) ? "Success" : "Fail";
            outputStr += success + ": " + info + "\r\n";
        }

        /// <summary>
        /// Shows all collected test lines in one message after the run.
        /// </summary>
        public static void outputResults()
        {
            PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(outputStr);
        }

			#region Functions

        /// <summary>
        /// An unsupported file type must make parseXMLFile return -1.
        /// </summary>
        public static int testInvalidFileType()
        {
            int expectedVal = -1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, INVALID_FILE_TYPE, true, true);

            assert("testInvalidFileType()", expectedVal, result);
            return 1;
        }

        public static int testAllows12dXMLFileType()
        {
            // Revit and 12d are at different rotations, Set the point rotated about the basepoint to verify it works:
            setBasePoint(new XYZ(339470, 6249280, 85), -90, true, true);
            // An import file with the other supported extension must parse with the success code 1
            // while a -90 degree base point is set. The base is restored before returning so later
            // tests start from the previous setting.
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, NEW_FILE_TYPE, true, true);
            assert("testAllows12dXMLFileType()", expectedVal, result);
            
            revertBasePoint();
            return 1;
        }

        /// <summary>
        /// A missing file must also give -1, the same code as an invalid type.
        /// </summary>
        public static int testFileNotExists()
        {
            int expectedVal = -1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, NON_EXIST_FILE, true, true);
            assert("testFileNotExists()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// A file with no drainage strings must return -4.
        /// </summary>
        public static int testFileContainsNoDrainageStrs()
        {
            int expectedVal = -4;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, NO_STRINGS_FILE, true, true);
            assert("testFileContainsNoDrainageStrs()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// A file with unsupported units must return -5.
        /// </summary>
        public static int testInvalidXMLFileUnits()
        {
            int expectedVal = -5;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, INVALID_UNITS_FILE, true, true);
            assert("testInvalidXMLFileUnits()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// Loading the square-pit family from a non-existent path must return false, and the out
        /// symbol is not checked.
        /// </summary>
        public static int testSquarePitFamilyNotExists()
        {
            bool expectedVal = false;
            FamilySymbol sym = null;
            bool result = PELVEZAUtilities.PELVEZAUtilities.loadRevitFamily(doc, INVALID_DRAINAGE_PIT_PATH, PELVEZAUtilities.PELVEZAUtilities.DRAINAGE_SQUARE_PIT_SYMBOL_NAME, out sym, true);
            assert("testSquarePitFamilyNotExists()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// The same missing-path check for the round-pit family symbol name.
        /// </summary>
        public static int testRoundPitFamilyNotExists()
        {
            bool expectedVal = false;
            FamilySymbol sym = null;
            bool result = PELVEZAUtilities.PELVEZAUtilities.loadRevitFamily(doc, INVALID_DRAINAGE_PIT_PATH, PELVEZAUtilities.PELVEZAUtilities.DRAINAGE_ROUND_PIT_SYMBOL_NAME, out sym, true);
            assert("testRoundPitFamilyNotExists()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// Expects a file whose elements lie far out to import successfully with code 1. No element
        /// values are checked.
        /// </summary>
        public static int testPitSitsOutsideExtents()
        {
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, MAX_EXTENTS_FILE, true, true);
            assert("testPitSitsOutsideExtents()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// Uses the same large-extents file and expectation as the pit version.
        /// </summary>
        public static int testPipeSitsOutsideExtents()
        {
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, MAX_EXTENTS_FILE, true, true);
            assert("testPipeSitsOutsideExtents()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// Imports the main data file and checks every pit returned by getPitIds against
        /// correctPitValues starting at entry 0. The result starts at the parse code and grows by
        /// one per failure, so a pass needs code 1 and no failures.
        /// </summary>
        public static int testValidateRoundPitValues()
        {
            int expectedVal = 1; //import success
            //expect 0 failures due to incorrect parameter values
            
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_DATA_FILE, true, true);
            int index = 0;
            List<ElementId> pits = PELVEZAUtilities.PELVEZAUtilities.getPitIds();
            foreach (ElementId pId in pits)
            {
                Element pitElem = doc.GetElement(pId);
                FamilyInstance inst = pitElem as FamilyInstance;
                // A missing or non-family element adds one failure and skips index++, so the next
                // pit is compared with the same expected entry.
                if (pitElem == null || inst == null)
                {
                    result++;
                    continue;
                }
                // Uses the square-pit checker for every pit. It compares whatever keys the entry
                // holds, so round and square entries both work with it.
                result += checkSquarePitValues(pitElem, index);
                index++;
            }
            assert("testValidateRoundPitValues()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// Imports the main data file and checks each pipe from getPipeIds against
        /// correctPipeValues from entry 0, using the round-pipe rules.
        /// </summary>
        public static int testValidateRoundPipeValues()
        {
            // Resets shared parameters before parsing so this import starts from a newly created
            // parameter setup rather than the state left by earlier tests.
            File.Delete("C:/ProgramData/PELVEZA/Config/12d_Model_to_Revit/RevitParameters.txt");
            PELVEZAUtilities.PELVEZAUtilities.setupSharedParameters(doc);

            string output = "";
            int expectedVal = 1;
            
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_DATA_FILE, true, true);
            int index = 0;
            List<ElementId> pipeIds = PELVEZAUtilities.PELVEZAUtilities.getPipeIds();
            foreach (ElementId pId in pipeIds)
            {
                Element pipeElem = doc.GetElement(pId);
                if (pipeElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
                // Passing null selects correctPipeValues and leaves the type as "Round Pipe".
                // Diameter and thickness are then skipped, and the element must be a Pipe except
                // on Revit 2013.
                result += checkRoundPipeValues(pipeElem, index, null);
                index++;
            }
            assert("testValidateRoundPipeValues()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// Imports the culvert file and checks each element from getPipeIds against culvert entries
        /// from 0. Culverts are looked up through the same id list as pipes.
        /// </summary>
        public static int testValidateCulvertValues()
        {
            string output = "";
            int expectedVal = 1;
            
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, CULVERT_DATA_FILE, true, true);
            int index = 0;
            List<ElementId> pipeIds = PELVEZAUtilities.PELVEZAUtilities.getPipeIds();
            foreach (ElementId pId in pipeIds)
            {
                Element pipeElem = doc.GetElement(pId);
                if (pipeElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
                result += checkCulvertValues(pipeElem, index);
                index++;
            }
            assert("testValidateCulvertValues()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// Imports the channel file and checks each element from getPipeIds against channel entries
        /// from 0 with the channel rules.
        /// </summary>
        public static int testValidateChannelValues()
        {
            string output = "";
            int expectedVal = 1;
            
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, CHANNEL_DATA_FILE, true, true);
            int index = 0;
            List<ElementId> pipeIds = PELVEZAUtilities.PELVEZAUtilities.getPipeIds();
            foreach (ElementId pId in pipeIds)
            {
                Element pipeElem = doc.GetElement(pId);
                if (pipeElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
                result += checkChannelValues(pipeElem, index);
                index++;
            }
            assert("testValidateChannelValues()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// Imports a file with duplicate terrain points and checks each surface against terrain
        /// entry 0. On Revit 2013 the test is skipped and only a "Not Performed" line is written.
        /// </summary>
        public static int testDuplicateTinPoints()
        {
            if (doc.Application.VersionNumber == "2013")
            {
                outputStr += "Not Performed: testDuplicateTinPoints() - does not work in Revit 2013\r\n";
                return 1;
            }
            int expectedVal = 1;
            int index = 0;
            //expect 0 failures due to incorrect parameter values
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_TIN_DUP_PNTS_FILE, true, true);
            List<ElementId> tsIds = PELVEZAUtilities.PELVEZAUtilities.getTopographySurfaceIds();
            // Finding no surface counts as a failure, because the loop below would otherwise pass
            // without checking anything.
            if (tsIds.Count() <= 0)
                result++;

            foreach (ElementId tsId in tsIds)
            {

                TopographySurface s = doc.GetElement(tsId) as TopographySurface;
                if (s == null)
                {
                    result++;
                    continue;
                }
                result += checkTinValues(s, index);
                index++;
            }
            assert("testDuplicateTinPoints()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// Loads the file directly and passes its first tin node to createTin, which must return
        /// -1. The parse helper is not used here.
        /// </summary>
        public static int testNoTinPoints()
        {
            int expectedVal = -1;
            int index = 0;
            //expect 0 failures due to incorrect parameter values
            XmlDocument xml = new XmlDocument();
            // With the resolver set to null, no external resources referenced by the XML are
            // fetched during load.
            xml.XmlResolver = null;
            xml.Load(TEST_TIN_NO_PNTS_FILE);

            XmlNamespaceManager ns = new XmlNamespaceManager(xml.NameTable);
            // Binds the prefix "ns" to the root element's namespace so that the XPath "//ns:tin"
            // also matches tin elements in a default namespace.
            ns.AddNamespace("ns", xml.DocumentElement.NamespaceURI);
            XmlNodeList triangleNodes = xml.DocumentElement.SelectNodes("//ns:tin", ns);
            if (triangleNodes.Count <= 0)
                index++;

            // XmlNodeList returns null for an index past its end, so with no tin nodes createTin
            // receives null. The active UI document is taken from the extension set by initialise.
            int ret = PELVEZAUtilities.PELVEZAUtilities.createTin(doc, extension.ThisMainExtension.Revit.ActiveUIDocument, triangleNodes[0], ns, null);

            assert("testNoTinPoints()", expectedVal, ret);
            return 1;
        }

        /// <summary>
        /// A file with a tin node in the wrong place must import with code 1 and produce no
        /// topography surface; any surface adds a failure.
        /// </summary>
        public static int testIncorrectTinNode()
        {
            int expectedVal = 1;
            int index = 0;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_SA_TIN_NODE_FILE, true, true);
            List<ElementId> tsIds = PELVEZAUtilities.PELVEZAUtilities.getTopographySurfaceIds();
            if (tsIds.Count() > 0)
                result++;

            assert("testIncorrectTinNode()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// Like the duplicate-points test, but it starts at terrain entry 1 for a file whose points
        /// lie closer than the minimum spacing. On Revit 2013 it writes a "Not Performed" line
        /// instead.
        /// </summary>
        public static int testMinDistTinPoints()
        {
            if (doc.Application.VersionNumber == "2013")
            {
                outputStr += "Not Performed: testDuplicateTinPoints() - does not work in Revit 2013\r\n";
                return 1;
            }
            int expectedVal = 1;
            int index = 1;
            //expect 0 failures due to incorrect parameter values
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_TIN_MIN_DIST_PNTS_FILE, true, true);
            List<ElementId> tsIds = PELVEZAUtilities.PELVEZAUtilities.getTopographySurfaceIds();
            if (tsIds.Count() <= 0)
                result++;

            foreach (ElementId tsId in tsIds)
            {
                TopographySurface s = doc.GetElement(tsId) as TopographySurface;
                if (s == null)
                {
                    result++;
                    continue;
                }
                result += checkTinValues(s, index);
                index++;
            }
            assert("testMinDistTinPoints()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// Imports a file that must not create duplicate pits and checks each pit from entry 9
        /// onward.
        /// </summary>
        public static int testNoDuplicatePits()
        {
            int expectedVal = 1;
            int index = 9;
            //expect 0 failures due to incorrect parameter values
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_NO_DUPLICATE_PITS_FILE, true, true);
            List<ElementId> pits = PELVEZAUtilities.PELVEZAUtilities.getPitIds();
            foreach (ElementId pId in pits)
            {
                Element pitElem = doc.GetElement(pId);
                FamilyInstance inst = pitElem as FamilyInstance;
                if (pitElem == null || inst == null)
                {
                    result++;
                    continue;
                }
                result += checkSquarePitValues(pitElem, index);
                index++;
            }
            assert("testNoDuplicatePits()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// Invalid geometry must import with code 1 and create neither pits nor pipes. Each element
        /// kind found adds one failure.
        /// </summary>
        public static int testInvalidGeometry()
        {
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_INVALID_GEOM_FILE, true, true);
            List<ElementId> pits = PELVEZAUtilities.PELVEZAUtilities.getPitIds();
            List<ElementId> pipes = PELVEZAUtilities.PELVEZAUtilities.getPipeIds();

            if (pits.Count > 0)
                result++;

            if (pipes.Count > 0)
                result++;

            assert("testInvalidGeometry()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// A file with a null vertex must import with code 1 and leave exactly one pipe. Any other
        /// pipe count lowers the result below the expected 1.
        /// </summary>
        public static int testNullGeometry()
        {
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_NULL_GEOM_FILE, true, true);
            List<ElementId> pits = PELVEZAUtilities.PELVEZAUtilities.getPitIds();
            List<ElementId> pipes = PELVEZAUtilities.PELVEZAUtilities.getPipeIds();

            if (pipes.Count != 1)
                result--;

            assert("testNullGeometry()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// Moves the project's survey position to the current basePoint, which is in feet, expects
        /// parseXMLFile to return -6 for data too far away, then restores the old position.
        /// </summary>
        public static int testInvalid12dDataDistance()
        {
            int expectedVal = -6;
            int result = 0;

            ProjectLocation pl = doc.ActiveProjectLocation;
            XYZ pos = new XYZ(0, 0, 0);
            ProjectPosition ppos = pl.get_ProjectPosition(pos);
            double oldx = ppos.EastWest;
            double oldy = ppos.NorthSouth;
            double oldz = ppos.Elevation;

            // Each change to the project position is made inside its own committed transaction,
            // because Revit allows model changes only while a transaction is open.
            Transaction t = new Transaction(doc, "testInvalid12dDataDistance Start");
            t.Start();
            ppos.EastWest = basePoint.X;
            ppos.NorthSouth = basePoint.Y;
            ppos.Elevation = basePoint.Z;
            pl.set_ProjectPosition(pos, ppos);
            t.Commit();

            try
            {
                // Only InvalidPlacementException is caught. It sets result to 1, which does not
                // equal -6, so a thrown placement error counts as a fail.
                result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_INVALID_DISTANCE_FILE, true, true);
            }
            catch (InvalidPlacementException)
            {
                result = 1;
            }

            // Puts back the east-west, north-south and elevation values read before the test, at
            // the same origin point.
            t = new Transaction(doc, "testInvalid12dDataDistance End");
            t.Start();
            ppos.EastWest = oldx;
            ppos.NorthSouth = oldy;
            ppos.Elevation = oldz;
            pl.set_ProjectPosition(pos, ppos);
            t.Commit();

            assert("testInvalid12dDataDistance()", expectedVal, result);
            return 1;
        }

			#endregion

			#region Helpers


        /// <summary>
        /// Compares one pit element with the expected entry at index, defaulting to
        /// correctPitValues. It checks non-spatial parameters, the x, y and z offsets within 0.005
        /// feet, and the family symbol name, and returns the number of mismatches.
        /// </summary>
        public static int checkSquarePitValues(Element e, int index, List<Dictionary<string, string>> correctValues = null)
        {
            if (correctValues == null)
                correctValues = correctPitValues;
            string str = "";
            int failures = 0;
            // An index past the end of the list throws ArgumentOutOfRangeException, which reaches
            // the catch in run and stops the remaining tests.
            Dictionary<string, string> cur = correctValues[index];
            foreach (KeyValuePair<string, string> kvp in cur)
            {
                if (isSpatialProperty(kvp.Key))
                    continue;

                // A parameter missing from the element counts as one failure, and the value
                // comparison is skipped for it.
                if (e.get_Parameter(kvp.Key) == null)
                {
                    str += string.Format("Pit {0}: Key: {1} is null \n", index, kvp.Key);
                    failures++;
                    continue;
                }

                if (!parameterEquals(e.get_Parameter(kvp.Key), kvp.Value))
                {
                    failures++;
                    str += string.Format("Pit {0}: Key: {1} should be {2} but is {3} \n", index, kvp.Key, kvp.Value, getParameterValue(e.get_Parameter(kvp.Key)));
                }
            }
            // getPitPosition is compared with the stored feet offsets directly. The messages show
            // the actual value converted to metres next to the expected text.
            XYZ p = PELVEZAUtilities.PELVEZAUtilities.getPitPosition(e);
            if (!compareDouble(cur["x"], p.X, false, 0.005, false))
            {
                failures++;
                str += string.Format("Pit {0}: x should be {1} but is {2} \n", index, cur["x"], MetricConversion.ConvertFeetToMetres(p.X).ToString(format));
            }

            if (!compareDouble(cur["y"], p.Y, false, 0.005, false))
            {
                failures++;
                str += string.Format("Pit {0}: y should be {1} but is {2} \n", index, cur["y"], MetricConversion.ConvertFeetToMetres(p.Y).ToString(format));
            }
            if (!compareDouble(cur["z"], p.Z, false, 0.005, false))
            {
                failures++;
                str += string.Format("Pit {0}: z should be {1} but is {2} \n", index, cur["z"], MetricConversion.ConvertFeetToMetres(p.Z).ToString(format));
            }

            FamilyInstance fi = e as FamilyInstance;
            // A non-family element fails here without reading Symbol, so the null case never
            // dereferences fi.
            if (fi == null || !string.Equals(cur["Symbol"], fi.Symbol.Name))
            {
                failures++;
                str += string.Format("Pit {0}: Symbol Name should be {1} but is {2} \n", index, cur["Symbol"], fi == null ? "NULL" : fi.Symbol.Name);
            }
					
            // A message box appears only for elements with at least one failure, so a clean run
            // shows only the final results.
            if (str.Length > 0)
                PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(str);
            return failures;
        }

		

        /// <summary>
        /// Shared checker for pipes, culverts and channels. For "Round Pipe", Diameter and
        /// Thickness are not compared as parameters. Keys with the PELVEZACustom prefix are always
        /// skipped. Ends are compared within pipePrecision feet.
        /// </summary>
        public static int checkRoundPipeValues(Element e, int index, List<Dictionary<string, string>> correctValues = null, string type = "Round Pipe")
        {
            // Falls back to correctPipeValues when no list is given. Culverts and channels pass
            // their own lists through the wrappers below.
            if (correctValues == null)
                correctValues = correctPipeValues;
            string str = "";
            int failures = 0;
            Dictionary<string, string> cur = correctValues[index];
            foreach (KeyValuePair<string, string> kvp in cur)
            {
                if (isSpatialProperty(kvp.Key))
                    continue;

                if (type.Equals("Round Pipe") && kvp.Key.Equals("Diameter"))
                    continue;
                if (type.Equals("Round Pipe") && kvp.Key.Equals("Thickness"))
                    continue;
                if (kvp.Key.StartsWith("PELVEZACustom", StringComparison.InvariantCultureIgnoreCase))
                    continue;
                // A parameter missing from the element counts once, and no value comparison is
                // made for it.
                if (e.get_Parameter(kvp.Key) == null)
                {
                    str += string.Format("{2} {0}: Key: {1} is null \n", index, kvp.Key, type);
                    failures++;
                    continue;
                }

                if (!parameterEquals(e.get_Parameter(kvp.Key), kvp.Value))
                {
                    failures++;
                    str += string.Format("{4} {0}: Key: {1} should be {2} but is {3} \n", index, kvp.Key, kvp.Value, getParameterValue(e.get_Parameter(kvp.Key)), type);
                }
            }
            // Both end points are compared per axis with pipePrecision, which
            // testSuperPipeVJustification raises to 0.05 for the duration of its loop.
            XYZ start = PELVEZAUtilities.PELVEZAUtilities.getPipeStart(e);
            XYZ end = PELVEZAUtilities.PELVEZAUtilities.getPipeEnd(e);
            if (!compareDouble(cur["start_x"], start.X, false, pipePrecision, false))
            {
                failures++;
                str += string.Format("{3} {0}: sx should be {1} but is {2} \n", index, cur["start_x"], start.X.ToString(format), type);
            }
            if (!compareDouble(cur["start_y"], start.Y, false, pipePrecision, false))
            {
                failures++;
                str += string.Format("{3} {0}: sy should be {1} but is {2} \n", index, cur["start_y"], start.Y.ToString(format), type);
            }
            if (!compareDouble(cur["start_z"], start.Z, false, pipePrecision, false))
            {
                failures++;
                str += string.Format("{3} {0}: sz should be {1} but is {2} \n", index, cur["start_z"], start.Z.ToString(format), type);
            }
            if (!compareDouble(cur["end_x"], end.X, false, pipePrecision, false))
            {
                failures++;
                str += string.Format("{3} {0}: ex should be {1} but is {2} \n", index, cur["end_x"], end.X.ToString(format), type);
            }
            if (!compareDouble(cur["end_y"], end.Y, false, pipePrecision, false))
            {
                failures++;
                str += string.Format("{3} {0}: ey should be {1} but is {2} \n", index, cur["end_y"], end.Y.ToString(format), type);
            }
            if (!compareDouble(cur["end_z"], end.Z, false, pipePrecision, false))
            {
                failures++;
                str += string.Format("{3} {0}: ez should be {1} but is {2} \n", index, cur["end_z"], end.Z.ToString(format), type);
            }

            // Culverts, channels and any element on Revit 2013 must be family instances with the
            // expected symbol name. Round pipes on other versions only need to be Pipe elements,
            // and their symbol is not compared.
            if (doc.Application.VersionNumber == "2013" || !type.Equals("Round Pipe"))
            {
                FamilyInstance fi = e as FamilyInstance;
                if (fi == null || !string.Equals(cur["Symbol"], fi.Symbol.Name))
                {
                    failures++;
                    str += string.Format("{3} {0}: Symbol Name should be {1} but is {2} \n", index, cur["Symbol"], fi == null ? "NULL" : fi.Symbol.Name, type);
                }
            }
            else
            {
                Pipe p = e as Pipe;
                if (p == null)
                {
                    failures++;
                    str += string.Format("{0}: Should be Pipe but is incorrect element type({1})\n", index, e.GetType());
                }
            }

            if (str.Length > 0)
                PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(str);
            return failures;
        }

        /// <summary>
        /// Culvert rules: Diameter and Thickness are compared as parameters, and the element must
        /// be a family instance.
        /// </summary>
        public static int checkCulvertValues(Element e, int index)
        {
            return checkRoundPipeValues(e, index, correctCulvertValues, "Culvert");
        }

        /// <summary>
        /// Channel rules, with the same family-instance check as culverts.
        /// </summary>
        public static int checkChannelValues(Element e, int index)
        {
            return checkRoundPipeValues(e, index, correctChannelValues, "Channel");
        }

        /// <summary>
        /// Compares one topography surface with the expected terrain entry. It checks the name and
        /// colour parameters, then that every expected vertex appears among the surface points.
        /// </summary>
        public static int checkTinValues(TopographySurface s, int index, List<Dictionary<string, string>> correctValues = null)
        {
            if (correctValues == null)
                correctValues = correctTinValues;
            string str = "";
            int failures = 0;
            Dictionary<string, string> cur = correctValues[index];
            foreach (KeyValuePair<string, string> kvp in cur)
            {
                if (isSpatialProperty(kvp.Key))
                    continue;

                if (s.get_Parameter(kvp.Key) == null)
                {
                    str += string.Format("Tin {0}: Key: {1} is null \n", index, kvp.Key);
                    failures++;
                    continue;
                }

                if (!parameterEquals(s.get_Parameter(kvp.Key), kvp.Value))
                {
                    failures++;
                    str += string.Format("Tin {0}: Key: {1} should be {2} but is {3} \n", index, kvp.Key, kvp.Value, getParameterValue(s.get_Parameter(kvp.Key)));
                }
            }

            // If more than one point is to close, not all the points would be present in the tin
            string[] cur_pnts = cur["data_3d"].Split('\n');
            // Uses the comparer from XYZElement for keys, so duplicate expected vertices collapse
            // into one key under that comparer.
            Dictionary<XYZ, bool> expectedPnts = new Dictionary<XYZ, bool>(new XYZElement.XYZEqualityComparer());
            foreach (string xyzStr in cur_pnts)
            {
                XYZ currP = toXYZ(xyzStr);

                if (currP == null)
                    continue;

                expectedPnts[currP] = true;
            }

            // Each surface point that matches an expected vertex removes that vertex. Surface
            // points with no expected match do not count as failures.
            foreach (XYZ p in Tin2014.getPoints(s))
            {
                if (expectedPnts.ContainsKey(p))
                    expectedPnts.Remove(p);
            }

            // Any number of missing vertices counts as a single failure, and the message reports
            // how many were missing.
            if (expectedPnts.Count > 0)
            {
                failures++;
                str += string.Format("Tin {0}: {1} correct vertices not found in Revit Tin\n", index, expectedPnts.Count);
            }

            if (str.Length > 0)
                PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(str);
            return failures;
        }

        /// <summary>
        /// Compares one vertex marker with the expected vertex entry. It checks non-spatial
        /// parameters, position through getPitPosition within 0.005 feet, and the symbol name.
        /// </summary>
        public static int checkSuperVertexValues(Element e, int index, List<Dictionary<string, string>> correctValues = null)
        {
            if (correctValues == null)
                correctValues = correctVertexValues;
            string str = "";
            int failures = 0;
            Dictionary<string, string> cur = correctValues[index];
            foreach (KeyValuePair<string, string> kvp in cur)
            {
                if (isSpatialProperty(kvp.Key))
                    continue;

                if (e.get_Parameter(kvp.Key) == null)
                {
                    str += string.Format("Vertex {0}: Key: {1} is null \n", index, kvp.Key);
                    failures++;
                    continue;
                }

                if (!parameterEquals(e.get_Parameter(kvp.Key), kvp.Value))
                {
                    failures++;
                    str += string.Format("Vertex {0}: Key: {1} should be {2} but is {3} \n", index, kvp.Key, kvp.Value, getParameterValue(e.get_Parameter(kvp.Key)));
                }
            }
            XYZ p = PELVEZAUtilities.PELVEZAUtilities.getPitPosition(e);
            if (!compareDouble(cur["x"], p.X, false, 0.005, false))
            {
                failures++;
                str += string.Format("Vertex {0}: x should be {1} but is {2} \n", index, cur["x"], MetricConversion.ConvertFeetToMetres(p.X).ToString(format));
            }
            if (!compareDouble(cur["y"], p.Y, false, 0.005, false))
            {
                failures++;
                str += string.Format("Vertex {0}: y should be {1} but is {2} \n", index, cur["y"], MetricConversion.ConvertFeetToMetres(p.Y).ToString(format));
            }
            if (!compareDouble(cur["z"], p.Z, false, 0.005, false))
            {
                failures++;
                str += string.Format("Vertex {0}: z should be {1} but is {2} \n", index, cur["z"], MetricConversion.ConvertFeetToMetres(p.Z).ToString(format));
            }

            FamilyInstance fi = e as FamilyInstance;
            if (fi == null || !string.Equals(cur["Symbol"], fi.Symbol.Name))
            {
                failures++;
                str += string.Format("Vertex {0}: Symbol Name should be {1} but is {2} \n", index, cur["Symbol"], fi == null ? "NULL" : fi.Symbol.Name);
            }

            if (str.Length > 0)
                PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(str);
            return failures;
        }

        /// <summary>
        /// Imports a rotated file under a 90 degree base and checks each pipe against entries from
        /// 11, the pipes recorded with point z heights under the 90 degree base. Shared parameters
        /// are set up again from scratch before the parse.
        /// </summary>
        public static int testSuperPipeRotation()
        {
            File.Delete("C:/ProgramData/PELVEZA/Config/12d_Model_to_Revit/RevitParameters.txt");
            doc.Application.SharedParametersFilename = "";
            PELVEZAUtilities.PELVEZAUtilities.setupSharedParameters(doc);

            // Revit and 12d are at different rotations, Set the point rotated about the basepoint to verify it works:
            setBasePoint(new XYZ(339470, 6249280, 85), 90, true, true);
            string output = "";
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_ROTATED_SUPER_PIPE_FILE, true, true); 
            // Checks pipes from index 11 in getPipeIds order, under a 90 degree rotation matching
            // the expected entries added under the 90 degree base point.
            int index = 11;
            List<ElementId> pipeIds = PELVEZAUtilities.PELVEZAUtilities.getPipeIds();
            foreach (ElementId pId in pipeIds)
            {
                Element pipeElem = doc.GetElement(pId);
                if (pipeElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
                result += checkRoundPipeValues(pipeElem, index, null, "Round Pipe");
                index++;
            }
            assert("testSuperPipeRotation()", expectedVal, result);
            
            revertBasePoint();
            return 1;
        }

        /// <summary>
        /// The culvert counterpart: rotated culvert import, checked from culvert entry 13 under the
        /// same 90 degree base point.
        /// </summary>
        public static int testSuperCulvertRotation()
        {
            File.Delete("C:/ProgramData/PELVEZA/Config/12d_Model_to_Revit/RevitParameters.txt");
            doc.Application.SharedParametersFilename = "";
            PELVEZAUtilities.PELVEZAUtilities.setupSharedParameters(doc);

            // Revit and 12d are at different rotations, Set the point rotated about the basepoint to verify it works:
            setBasePoint(new XYZ(339470, 6249280, 85), 90, true, true);
            string output = "";
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_ROTATED_SUPER_CULVERT_FILE, true, true); 
            int index = 13;
            List<ElementId> pipeIds = PELVEZAUtilities.PELVEZAUtilities.getPipeIds();
            foreach (ElementId pId in pipeIds)
            {
                Element pipeElem = doc.GetElement(pId);
                if (pipeElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
                result += checkCulvertValues(pipeElem, index);
                index++;
            }
            assert("testSuperCulvertRotation()", expectedVal, result);
            revertBasePoint();
            return 1;
        }

        /// <summary>
        /// Imports a rotated drainage file, checks pipes from entry 7 and then pits from entry 26.
        /// Both runs of entries were recorded under this base point.
        /// </summary>
        public static int testDrainageStringRotation()
        {
            File.Delete("C:/ProgramData/PELVEZA/Config/12d_Model_to_Revit/RevitParameters.txt");
            PELVEZAUtilities.PELVEZAUtilities.setupSharedParameters(doc);

            // Revit and 12d are at different rotations, Set the point rotated about the basepoint to verify it works:
            setBasePoint(new XYZ(339470, 6249280, 85), 90, true, true);
            string output = "";
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_ROTATED_DRAINAGE_FILE, true, true); 
            int index = 7;
            List<ElementId> pipeIds = PELVEZAUtilities.PELVEZAUtilities.getPipeIds();
            foreach (ElementId pId in pipeIds)
            {
                Element pipeElem = doc.GetElement(pId);
                if (pipeElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
                result += checkRoundPipeValues(pipeElem, index);
                index++;
            }
            // The pit index is reset here because pits live in their own list, separate from the
            // pipe entries counted above.
            index = 26;
            List<ElementId> pitIds = PELVEZAUtilities.PELVEZAUtilities.getPitIds();
            foreach (ElementId pId in pitIds)
            {
                Element pitElem = doc.GetElement(pId);
                if (pitElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
                result += checkSquarePitValues(pitElem, index);
                index++;
            }
            assert("testDrainageStringRotation()", expectedVal, result);
            revertBasePoint();
            return 1;
        }

        /// <summary>
        /// Imports pipes placed by vertical justification and checks them against entries from 19,
        /// or 17 on Revit 2013, using a looser end-point tolerance.
        /// </summary>
        public static int testSuperPipeVJustification()
        {
            File.Delete("C:/ProgramData/PELVEZA/Config/12d_Model_to_Revit/RevitParameters.txt");
            doc.Application.SharedParametersFilename = "";
            PELVEZAUtilities.PELVEZAUtilities.setupSharedParameters(doc);

            setBasePoint(new XYZ(339470, 6249280, 85), 0, true, true);
            string output = "";
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_SUPER_PIPE_V_JUSTIFICATION_FILE, true, true); 
            int index = 19; //revit 2011, 2012
            if (doc.Application.VersionNumber == "2013")
                index = 17; // revit 2013

            List<ElementId> pipeIds = PELVEZAUtilities.PELVEZAUtilities.getPipeIds();
            // Saves pipePrecision before loosening it, because checkRoundPipeValues reads this
            // static field. It is restored before the assert so later tests use the usual 0.005
            // feet.
            double tmpPipePrecision = pipePrecision;
            pipePrecision = 0.05;
            foreach (ElementId pId in pipeIds)
            {
                Element pipeElem = doc.GetElement(pId);
                if (pipeElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
                result += checkRoundPipeValues(pipeElem, index);
                index++;
            }
            pipePrecision = tmpPipePrecision;
            assert("testSuperPipeVJustification()", expectedVal, result);
            revertBasePoint();
            return 1;
        }

        /// <summary>
        /// A file with constant z must produce exactly one vertex marker, which is checked against
        /// vertex entry 0. Any other count adds one failure.
        /// </summary>
        public static int testConstZVertex()
        {
            setBasePoint(new XYZ(339470, 6249280, 85), 0, true, true);
            string output = "";
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_SUPER_CONST_Z_VERTEX_FILE, true, true); 
            int index = 0;
            List<ElementId> vertIds = PELVEZAUtilities.PELVEZAUtilities.getSuperVertexIds();
            if (vertIds.Count != 1)
            {
                PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage("testConstZVertex(): Should be 1 but is " + vertIds.Count);
                result++;
            }
            foreach (ElementId pId in vertIds)
            {
                Element pipeElem = doc.GetElement(pId);
                if (pipeElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
                result += checkSuperVertexValues(pipeElem, index);
                index++;
            }
            assert("testConstZVertex()", expectedVal, result);
            revertBasePoint();
            return 1;
        }

        /// <summary>
        /// Exactly one marker is expected, and it is compared with vertex entry 1, the second of
        /// the two vertices recorded at the start of the vertex block.
        /// </summary>
        public static int testImportSingleVertexString()
        {
            setBasePoint(new XYZ(339470, 6249280, 85), 0, true, true);
            string output = "";
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_SUPER_SINGLE_VERTEX_FILE, true, true); 
            int index = 1; // Only the from should be imported, the to value is the same, which would result in a duplicate
            List<ElementId> vertIds = PELVEZAUtilities.PELVEZAUtilities.getSuperVertexIds();
            if (vertIds.Count != 1)
            {
                PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage("testImportSingleVertexString(): Should be 1 but is " + vertIds.Count);
                result++;
            }
            foreach (ElementId pId in vertIds)
            {
                Element pipeElem = doc.GetElement(pId);
                if (pipeElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
                result += checkSuperVertexValues(pipeElem, index);
                index++;
            }
            assert("testImportSingleVertexString()", expectedVal, result);
            revertBasePoint();
            return 1;
        }

        /// <summary>
        /// A string with many vertices must produce no markers. Any marker found adds one failure.
        /// </summary>
        public static int testDisallowsImportMultiVerticesString()
        {
            setBasePoint(new XYZ(339470, 6249280, 85), 0, true, true);
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_SUPER_MULTI_VERTICE_FILE, true, true); 
            List<ElementId> vertIds = PELVEZAUtilities.PELVEZAUtilities.getSuperVertexIds();
            if (vertIds.Count != 0)
            {
                PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage("testDisallowsImportMultiVerticesString(): Should be 9 but is " + vertIds.Count);
                result++;
            }
            assert("testDisallowsImportMultiVerticesString()", expectedVal, result);
            revertBasePoint();
            return 1;
        }

        /// <summary>
        /// Temporarily lowers MAX_VERTEX_IMPORT to 70, expects exactly 70 markers, and restores the
        /// old limit before the assert. A different count adds one failure.
        /// </summary>
        public static int testImportMaxVerticesString()
        {
            setBasePoint(new XYZ(332639.128, 6248341.493, 35.413), 0, true, true);
            int expectedVal = 1;
            int expectedVertices = 70;
            int previousMaxVertexImport = PELVEZAUtilities.PELVEZAUtilities.MAX_VERTEX_IMPORT;
            PELVEZAUtilities.PELVEZAUtilities.MAX_VERTEX_IMPORT = expectedVertices;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_SUPER_MAX_VERTICES_FILE, true, true); 
            List<ElementId> vertIds = PELVEZAUtilities.PELVEZAUtilities.getSuperVertexIds();
            if (vertIds.Count != expectedVertices)
            {
                PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage("testImportMaxVerticesString(): Should be 250 but is " + vertIds.Count);
                result++;
            }
            
            PELVEZAUtilities.PELVEZAUtilities.MAX_VERTEX_IMPORT = previousMaxVertexImport;
            assert("testImportMaxVerticesString()", expectedVal, result);
            revertBasePoint();
            return 1;
        }

        /// <summary>
        /// Same shape as testInvalid12dDataDistance, but for vertex data: moves the survey position
        /// to basePoint, expects -6, and restores it.
        /// </summary>
        public static int testInvalidVertexDistance()
        {
            int expectedVal = -6;
            int result = 0;

            ProjectLocation pl = doc.ActiveProjectLocation;
            XYZ pos = new XYZ(0, 0, 0);
            ProjectPosition ppos = pl.get_ProjectPosition(pos);
            double oldx = ppos.EastWest;
            double oldy = ppos.NorthSouth;
            double oldz = ppos.Elevation;

            Transaction t = new Transaction(doc, "testInvalidVertexDistance Start");
            t.Start();
            ppos.EastWest = basePoint.X;
            ppos.NorthSouth = basePoint.Y;
            ppos.Elevation = basePoint.Z;
            pl.set_ProjectPosition(pos, ppos);
            t.Commit();

            try
            {
                result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_INVALID_VERTEX_DISTANCE_FILE, true, true);
            }
            catch (InvalidPlacementException)
            {
                result = 1;
            }

            t = new Transaction(doc, "testInvalidVertexDistance End");
            t.Start();
            ppos.EastWest = oldx;
            ppos.NorthSouth = oldy;
            ppos.Elevation = oldz;
            pl.set_ProjectPosition(pos, ppos);
            t.Commit();

            assert("testInvalidVertexDistance()", expectedVal, result);
            return 1;
        }

        /// <summary>
        /// Imports the pit sump-level file under the level-test base and checks pits from entry 31.
        /// For each pit it also rebuilds the sump level from the position and the depth and
        /// thickness parameters.
        /// </summary>
        public static int testRoundPitSumpLevel()
        {
            File.Delete("C:/ProgramData/PELVEZA/Config/12d_Model_to_Revit/RevitParameters.txt");
            PELVEZAUtilities.PELVEZAUtilities.setupSharedParameters(doc);

            // Revit and 12d are at different rotations, Set the point rotated about the basepoint to verify it works:
            setBasePoint(new XYZ(4706.489,1974.168,17.954236), 0, true, true);
            string output = "";
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_PIT_SUMP_LEVEL_FILE, true, true); 
            int index = 31;
            List<ElementId> pitIds = PELVEZAUtilities.PELVEZAUtilities.getPitIds();
            foreach (ElementId pId in pitIds)
            {
                Element pitElem = doc.GetElement(pId);
                if (pitElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
			
                result += checkSquarePitValues(pitElem, index);
                XYZ p = PELVEZAUtilities.PELVEZAUtilities.getPitPosition(pitElem);
                Parameter pitDepth = pitElem.get_Parameter("Pit Depth");
                Parameter topThick = pitElem.get_Parameter("Thickness Top");
                Parameter barrelThick = pitElem.get_Parameter("Thickness Bottom");
                // Adds the base elevation back to the relative z, then removes depth, both
                // thicknesses and 0.164. For pit 31 the depth parameter already had those terms
                // taken off, so they cancel: feet(17.954236) - feet(2.836946) = feet(15.11729).
                double ret = (p.Z) + MetricConversion.ConvertMetresToFeet(17.954236) - pitDepth.AsDouble() - topThick.AsDouble() - barrelThick.AsDouble() - 0.164;
                if (!compareDouble(correctPitValues[index]["Sump Level"], ret, true, 0.005, false))
                {
                    result++;
                    PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(string.Format("Pit {0}: Bottom/Sump Level should be {1} but is {2} \n", index, correctPitValues[index]["Sump Level"], MetricConversion.ConvertFeetToMetres(ret).ToString(format)));
                }
                index++;
            }
            assert("testRoundPitSumpLevel()", expectedVal, result);

            revertBasePoint();
            return 1;
        }

        /// <summary>
        /// Same check for square pits, from entry 33, against the square sump-level file.
        /// </summary>
        public static int testSquarePitSumpLevel()
        {
            File.Delete("C:/ProgramData/PELVEZA/Config/12d_Model_to_Revit/RevitParameters.txt");
            PELVEZAUtilities.PELVEZAUtilities.setupSharedParameters(doc);

            // Revit and 12d are at different rotations, Set the point rotated about the basepoint to verify it works:
            setBasePoint(new XYZ(4706.489,1974.168,17.954236), 0, true, true);
            string output = "";
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_SQUARE_PIT_SUMP_LEVEL_FILE, true, true); 
            int index = 33;
            List<ElementId> pitIds = PELVEZAUtilities.PELVEZAUtilities.getPitIds();
            foreach (ElementId pId in pitIds)
            {
                Element pitElem = doc.GetElement(pId);
                if (pitElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
			
                result += checkSquarePitValues(pitElem, index);
                XYZ p = PELVEZAUtilities.PELVEZAUtilities.getPitPosition(pitElem);
                Parameter pitDepth = pitElem.get_Parameter("Pit Depth");

                // The depth parameter already had 0.328083989501 removed, and removing it again
                // here cancels it. A pit at the base elevation therefore gives feet(17.954236 -
                // 2.836946), which compares equal to the sump level 15.11729 after conversion to
                // metres.
                double ret = p.Z - pitDepth.AsDouble() - 0.328083989501 + MetricConversion.ConvertMetresToFeet(17.954236);
                if (!compareDouble(correctPitValues[index]["Sump Level"], ret, true, 0.005, false))
                {
                    result++;
                    PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(string.Format("Pit {0}: Bottom/Sump Level should be {1} but is {2} \n", index, correctPitValues[index]["Sump Level"], MetricConversion.ConvertFeetToMetres(ret).ToString(format)));
                }
                index++;
            }
            assert("testSquarePitSumpLevel()", expectedVal, result);

            revertBasePoint();
            return 1;
        }

        /// <summary>
        /// Imports the same file as the round pit sump test and checks pipes from entry 21. For
        /// each pipe it rebuilds both invert levels from the end heights.
        /// </summary>
        public static int testDrainagePipeLevel()
        {
            File.Delete("C:/ProgramData/PELVEZA/Config/12d_Model_to_Revit/RevitParameters.txt");
            PELVEZAUtilities.PELVEZAUtilities.setupSharedParameters(doc);
            // Revit and 12d are at different rotations, Set the point rotated about the basepoint to verify it works:
            setBasePoint(new XYZ(4706.489,1974.168,17.954236), 0, true, true);
            string output = "";
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_PIT_SUMP_LEVEL_FILE, true, true); 
            int index = 21;
            List<ElementId> pipeIds = PELVEZAUtilities.PELVEZAUtilities.getPipeIds();
            foreach (ElementId pId in pipeIds)
            {
                Element pipeElem = doc.GetElement(pId);
                if (pipeElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
			
                result += checkRoundPipeValues(pipeElem, index);
                XYZ start = PELVEZAUtilities.PELVEZAUtilities.getPipeStart(pipeElem);
                XYZ end = PELVEZAUtilities.PELVEZAUtilities.getPipeEnd(pipeElem);
                Parameter diameter = pipeElem.get_Parameter("Diameter");
                // Centre height plus base elevation minus half the Diameter parameter gives the
                // invert in feet. The start end maps to the downstream level and the end to the
                // upstream one, matching addRoundPipeData.
                double retStart = start.Z - diameter.AsDouble() / 2 + MetricConversion.ConvertMetresToFeet(17.954236);
                double retEnd = end.Z - diameter.AsDouble() / 2 + MetricConversion.ConvertMetresToFeet(17.954236);
			
                if (!compareDouble(correctPipeValues[index]["Upstream Level"], retEnd, true, 0.005, false))
                {
                    result++;
                    PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(string.Format("Pipe {0}: Upstream Level should be {1} but is {2} \n", index, correctPipeValues[index]["Upstream Level"], MetricConversion.ConvertFeetToMetres(retEnd).ToString(format)));
                }
                if (!compareDouble(correctPipeValues[index]["Downstream Level"], retStart, true, 0.005, false))
                {
                    result++;
                    PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(string.Format("Pipe {0}: Downstream Level should be {1} but is {2} \n", index, correctPipeValues[index]["Downstream Level"], MetricConversion.ConvertFeetToMetres(retStart).ToString(format)));
                }
                index++;
            }
            assert("testDrainagePipeLevel()", expectedVal, result);

            revertBasePoint();
            return 1;
        }

        /// <summary>
        /// Checks culverts from the index saved in initialise and rebuilds each end level from the
        /// Height parameter, since culvert height, not width, offsets the z.
        /// </summary>
        public static int testDrainageCulvertLevel()
        {
            File.Delete("C:/ProgramData/PELVEZA/Config/12d_Model_to_Revit/RevitParameters.txt");
            PELVEZAUtilities.PELVEZAUtilities.setupSharedParameters(doc);
            // Revit and 12d are at different rotations, Set the point rotated about the basepoint to verify it works:
            setBasePoint(new XYZ(4706.489,1974.168,17.954236), 0, true, true);
            string output = "";
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_CULVERT_LEVEL_FILE, true, true); 
            int index = testCulvertLevelsIndex; 
            List<ElementId> pipeIds = PELVEZAUtilities.PELVEZAUtilities.getPipeIds();
            foreach (ElementId pId in pipeIds)
            {
                Element pipeElem = doc.GetElement(pId);
                if (pipeElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
			
                result += checkCulvertValues(pipeElem, index);
                XYZ start = PELVEZAUtilities.PELVEZAUtilities.getPipeStart(pipeElem);
                XYZ end = PELVEZAUtilities.PELVEZAUtilities.getPipeEnd(pipeElem);
                Parameter height = pipeElem.get_Parameter("Height");
                // For entry 16 the end centre is 13.1 m absolute. Subtracting half of Height, 0.5
                // m, gives 12.6 m, compared with the downstream level after feet-to-metre
                // conversion.
                double retStart = start.Z - height.AsDouble() / 2 + MetricConversion.ConvertMetresToFeet(17.954236);
                double retEnd = end.Z - height.AsDouble() / 2 + MetricConversion.ConvertMetresToFeet(17.954236);
			
                if (!compareDouble(correctCulvertValues[index]["Upstream Level"], retEnd, true, 0.005, false))
                {
                    result++;
                    PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(string.Format("Culvert {0}: Upstream Level should be {1} but is {2} \n", index, correctCulvertValues[index]["Upstream Level"], MetricConversion.ConvertFeetToMetres(retEnd).ToString(format)));
                }
                if (!compareDouble(correctCulvertValues[index]["Downstream Level"], retStart, true, 0.005, false))
                {
                    result++;
                    PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(string.Format("Culvert {0}: Downstream Level should be {1} but is {2} \n", index, correctCulvertValues[index]["Downstream Level"], MetricConversion.ConvertFeetToMetres(retStart).ToString(format)));
                }
                index++;
            }
            assert("testDrainageCulvertLevel()", expectedVal, result);

            revertBasePoint();
            return 1;
        }

        /// <summary>
        /// Channel counterpart under the 85 m base: checks from the saved channel index and
        /// rebuilds each end level from the element's Height parameter.
        /// </summary>
        public static int testDrainageChannelLevel()
        {
            File.Delete("C:/ProgramData/PELVEZA/Config/12d_Model_to_Revit/RevitParameters.txt");
            PELVEZAUtilities.PELVEZAUtilities.setupSharedParameters(doc);
            // Revit and 12d are at different rotations, Set the point rotated about the basepoint to verify it works:
            setBasePoint(new XYZ(339470, 6249280, 85), 0, true, true);
            string output = "";
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_CHANNEL_LEVEL_FILE, true, true); 
            int index = testChannelLevelsIndex; 
            List<ElementId> pipeIds = PELVEZAUtilities.PELVEZAUtilities.getPipeIds();
            foreach (ElementId pId in pipeIds)
            {
                Element pipeElem = doc.GetElement(pId);
                if (pipeElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
			
                result += checkChannelValues(pipeElem, index);
                XYZ start = PELVEZAUtilities.PELVEZAUtilities.getPipeStart(pipeElem);
                XYZ end = PELVEZAUtilities.PELVEZAUtilities.getPipeEnd(pipeElem);
                Parameter height = pipeElem.get_Parameter("Height");
                // Adds 85 m in feet because this test's base point elevation is 85 m.
                double retStart = start.Z - height.AsDouble() / 2 + MetricConversion.ConvertMetresToFeet(85);
                double retEnd = end.Z - height.AsDouble() / 2 + MetricConversion.ConvertMetresToFeet(85);
			
                if (!compareDouble(correctChannelValues[index]["Upstream Level"], retEnd, true, 0.005, false))
                {
                    result++;
                    PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(string.Format("Channel {0}: Upstream Level should be {1} but is {2} \n", index, correctChannelValues[index]["Upstream Level"], MetricConversion.ConvertFeetToMetres(retEnd).ToString(format)));
                }
                if (!compareDouble(correctChannelValues[index]["Downstream Level"], retStart, true, 0.005, false))
                {
                    result++;
                    PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(string.Format("Channel {0}: Downstream Level should be {1} but is {2} \n", index, correctChannelValues[index]["Downstream Level"], MetricConversion.ConvertFeetToMetres(retStart).ToString(format)));
                }
                index++;
            }
            assert("testDrainageChannelLevel()", expectedVal, result);

            revertBasePoint();
            return 1;
        }

        /// <summary>
        /// Works in metres: the centre z minus half the Diameter parameter, plus 85 m. The result
        /// is compared with the PELVEZACustom levels without conversion.
        /// </summary>
        public static int testSuperPipeLevel()
        {
            File.Delete("C:/ProgramData/PELVEZA/Config/12d_Model_to_Revit/RevitParameters.txt");
            PELVEZAUtilities.PELVEZAUtilities.setupSharedParameters(doc);
            // Revit and 12d are at different rotations, Set the point rotated about the basepoint to verify it works:
            setBasePoint(new XYZ(339470, 6249280, 85), 0, true, true);
            string output = "";
            int expectedVal = 1;
            int result = PELVEZAUtilities.PELVEZAUtilities.parseXMLFile(doc, TEST_SUPER_PIPE_LEVEL_FILE, true, true); 
            // The file's pipes are compared with entries 17 and 18, the entries that received
            // custom level keys in initialise.
            int index = 17; 
            List<ElementId> pipeIds = PELVEZAUtilities.PELVEZAUtilities.getPipeIds();
            foreach (ElementId pId in pipeIds)
            {
                Element pipeElem = doc.GetElement(pId);
                if (pipeElem == null)
                {
                    output += index + " is null, ";
                    result++;
                    continue;
                }
			
                result += checkRoundPipeValues(pipeElem, index);
                XYZ start = PELVEZAUtilities.PELVEZAUtilities.getPipeStart(pipeElem);
                XYZ end = PELVEZAUtilities.PELVEZAUtilities.getPipeEnd(pipeElem);
                Parameter diameter = pipeElem.get_Parameter("Diameter");
                // For entry 17 the start centre is 15 m above the base. 15 - 0.15 + 85 = 99.85 m,
                // compared unconverted with the stored downstream custom level.
                double retStart = MetricConversion.ConvertFeetToMetres(start.Z) - MetricConversion.ConvertFeetToMetres(diameter.AsDouble()) / 2 + 85;
                double retEnd = MetricConversion.ConvertFeetToMetres(end.Z) - MetricConversion.ConvertFeetToMetres(diameter.AsDouble()) / 2 + 85;
			
                if (!compareDouble(correctPipeValues[index]["PELVEZACustom Upstream Level"], retEnd, false, 0.005, false))
                {
                    result++;
                    PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(string.Format("Pipe {0}: Upstream Level should be {1} but is {2} \n", index, correctPipeValues[index]["PELVEZACustom Upstream Level"], MetricConversion.ConvertFeetToMetres(retEnd).ToString(format)));
                }
                if (!compareDouble(correctPipeValues[index]["PELVEZACustom Downstream Level"], retStart, false, 0.005, false))
                {
                    result++;
                    PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage(string.Format("Pipe {0}: Downstream Level should be {1} but is {2} \n", index, correctPipeValues[index]["PELVEZACustom Downstream Level"], MetricConversion.ConvertFeetToMetres(retStart).ToString(format)));
                }
                index++;
            }
            assert("testSuperPipeLevel()'", expectedVal, result);

            revertBasePoint();
            return 1;
        }
			#endregion

		#region Variables

        /// <summary>
        /// "N6" gives six decimals with group separators in the current culture, for example 1234.5
        /// as "1,234.500000". Expected and actual values are both formatted this way before
        /// comparison.
        /// </summary>
        public static readonly string format = "N6";
        /// <summary>
        /// Set by initialise. Every test parses into and reads from this one document.
        /// </summary>
        public static Document doc = null;
        /// <summary>
        /// Set by initialise. Only testNoTinPoints reads it, to reach the active UI document.
        /// </summary>
        public static ExtensionRevit extension = null;
        /// <summary>
        /// The initial base, already treated as feet, and used unconverted by the entries added
        /// before the first setBasePoint call.
        /// </summary>
        public static XYZ basePoint = new XYZ(699137, 2007765, 291);
        /// <summary>
        /// Per-axis tolerance in feet for pipe end comparisons. testSuperPipeVJustification changes
        /// it temporarily.
        /// </summary>
        protected static double pipePrecision = .005; //feet
        /// <summary>
        /// The following fields are absolute paths of the input files. Each test parses exactly one
        /// of them, so the suite needs these files present at these locations.
        /// </summary>
        public static readonly string INVALID_FILE_TYPE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Drainage_Strings.txt";
        public static readonly string NEW_FILE_TYPE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/New_File_Extension.12dxml";
        public static readonly string NON_EXIST_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/NULL.xml";
        public static readonly string MAX_EXTENTS_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Drainage_Strings_Large_Extents.xml";
        public static readonly string NO_STRINGS_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/No_Drainage_Strings.xml";
        public static readonly string INVALID_DRAINAGE_PIT_PATH = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/NON_EXIST.rfa";
        public static readonly string TEST_DATA_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Test_Data.xml";
        public static readonly string CULVERT_DATA_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Culvert_Test.xml";
        public static readonly string CHANNEL_DATA_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Channel_Test.xml";
        public static readonly string INVALID_UNITS_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Invalid_Units.xml";
        public static readonly string TEST_TIN_DUP_PNTS_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Tin_Duplicate_Points.xml";
        public static readonly string TEST_TIN_NO_PNTS_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Tin_No_Points.xml";
        public static readonly string TEST_TIN_MIN_DIST_PNTS_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Tin_Min_Distance.xml";
        public static readonly string TEST_NO_DUPLICATE_PITS_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/No_Duplicate_Pits.xml";
        public static readonly string TEST_INVALID_DISTANCE_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Invalid_Distance.xml";
        public static readonly string TEST_SA_TIN_NODE_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Super_Alignment_Tin_Node.xml";
        public static readonly string TEST_INVALID_GEOM_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Invalid_Geometry.xml";
        public static readonly string TEST_NULL_GEOM_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Null_Vertex.xml";
        public static readonly string TEST_ROTATED_DRAINAGE_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Rotated_Drainage_String.xml";
        public static readonly string TEST_ROTATED_SUPER_PIPE_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Rotated_Super_Pipe.xml";
        public static readonly string TEST_ROTATED_SUPER_CULVERT_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Rotated_Super_Culvert.12dxml";
        public static readonly string TEST_SUPER_PIPE_V_JUSTIFICATION_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Test_Pipe_V_Just.12dxml";
        public static readonly string TEST_SUPER_MAX_VERTICES_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Test_Max_Super_Vertices.12dxml";
        public static readonly string TEST_SUPER_CONST_Z_VERTEX_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Test_Super_Vertices_2d.12dxml";
        public static readonly string TEST_SUPER_SINGLE_VERTEX_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Test_Super_Single_Vertex.12dxml";
        public static readonly string TEST_SUPER_MULTI_VERTICE_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Test_Super_Multi_Vertice.12dxml";
        public static readonly string TEST_INVALID_VERTEX_DISTANCE_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/Test_Invalid_Vertice.12dxml";
        public static readonly string TEST_PIT_SUMP_LEVEL_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/TEST_Pit_Sump_Level.xml";
        public static readonly string TEST_SQUARE_PIT_SUMP_LEVEL_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/TEST_Square_Pit_Sump_Level.12dxml";
        public static readonly string TEST_SUPER_PIPE_LEVEL_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/TEST_Super_Pipe_level.12dxml";
        public static readonly string TEST_CULVERT_LEVEL_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/TEST_Culvert_levels.12dxml";
        public static readonly string TEST_CHANNEL_LEVEL_FILE = @"C:/Users/testuser/Desktop/Drive/PELVEZA Projects/PELVEZA_Revit/PELVEZA_Revit/12d_Model_To_Revit/Test_Files/TEST_Channel_levels.12dxml";
        /// <summary>
        /// Expected entries in insertion order. Tests address them by fixed index, so adding or
        /// removing a call in initialise shifts every later index for that list.
        /// </summary>
        public static List<Dictionary<string, string>> correctPitValues = new List<Dictionary<string, string>>();
        public static List<Dictionary<string, string>> correctPipeValues = new List<Dictionary<string, string>>();
        public static List<Dictionary<string, string>> correctCulvertValues = new List<Dictionary<string, string>>();
        public static List<Dictionary<string, string>> correctChannelValues = new List<Dictionary<string, string>>();
        public static List<Dictionary<string, string>> correctTinValues = new List<Dictionary<string, string>>();
        public static List<Dictionary<string, string>> correctVertexValues = new List<Dictionary<string, string>>();
        /// <summary>
        /// Accumulates one line per assert or skipped test and is cleared at the start of run.
        /// </summary>
        public static string outputStr = "";
        /// <summary>
        /// Rotation saved by the last recording setBasePoint, restored by revertBasePoint.
        /// </summary>
        protected static double prevProjectRotation = 0;
        /// <summary>
        /// Static initialisers run in declaration order, so this starts as the initial basePoint
        /// value declared above.
        /// </summary>
        protected static XYZ prevBasePoint = basePoint;

        /// <summary>
        /// Filled by initialise with the list position of its last culvert or channel entry. Until
        /// then both are 0.
        /// </summary>
        protected static int testCulvertLevelsIndex = 0;
        protected static int testChannelLevelsIndex = 0;
			#endregion

    }
}
