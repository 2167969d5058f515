using System;

using REX.Extension1.Main.Revit.PELVEZAUtilities._12d_Model_Elements;

namespace REX.Extension1.Main.Revit
{
    /// <summary>
    /// The Revit version this build is for, taken from its version specific utilities.
    /// </summary>
    public class MyRevitApp
    {
        public static readonly int REVIT_VERSION = Convert.ToInt32(ElementUtilities2015.REVIT_VERSION);
    }
}
