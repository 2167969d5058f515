using System.IO;

/// <summary>
/// Text file helpers.
/// </summary>
public class FileUtility
{
    public static string readAllText(string path)
    {
        return File.ReadAllText(path);
    }

    /// <summary>
    /// Optionally drops line breaks and trims surrounding white space.
    /// </summary>
    public static string formatText(string text, bool trim, bool removeLineBreaks)
    {
        if (removeLineBreaks)
            text = text.Replace("\r", string.Empty).Replace("\n", string.Empty);
        return trim ? text.Trim() : text;
    }
}
