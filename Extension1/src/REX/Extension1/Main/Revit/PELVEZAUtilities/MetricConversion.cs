namespace REX.Extension1.Main.Revit.PELVEZAUtilities
{
    /// <summary>
    /// Conversions between metres, as 12d Model writes them, and feet, Revit's internal length unit.
    /// </summary>
    public class MetricConversion
    {
        public static readonly double METRES_PER_FOOT = 0.3048;

        public static double ConvertMetresToFeet(double metres)
        {
            return metres / METRES_PER_FOOT;
        }

        public static double ConvertFeetToMetres(double feet)
        {
            return feet * METRES_PER_FOOT;
        }

        public static double ConvertFeetToMillimetres(double feet)
        {
            return feet * METRES_PER_FOOT * 1000;
        }
    }
}
