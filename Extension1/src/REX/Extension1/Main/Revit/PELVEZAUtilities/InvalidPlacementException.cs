using System;

namespace REX.Extension1.Main.Revit.PELVEZAUtilities
{
    /// <summary>
    /// Thrown when a point would be placed beyond Revit's 20 mile limit from the internal origin.
    /// </summary>
    public class InvalidPlacementException : Exception
    {
        public InvalidPlacementException(string message) : base(message)
        {
        }
    }
}
