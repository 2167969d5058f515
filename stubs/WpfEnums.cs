// Stand-in for WPF's message box enums (System.Windows); WPF itself is not rebuilt.
namespace System.Windows
{
    public enum MessageBoxButton { OK }

    public enum MessageBoxImage { None, Error }
}
