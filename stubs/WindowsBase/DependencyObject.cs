// Stand-in for WPF's System.Windows.DependencyObject (WindowsBase) and
// System.ComponentModel.DesignerProperties (PresentationFramework, absent from Mono): outside a
// designer nothing is in design mode.
namespace System.Windows
{
    public class DependencyObject
    {
    }
}

namespace System.ComponentModel
{
    public static class DesignerProperties
    {
        public static bool GetIsInDesignMode(System.Windows.DependencyObject element)
        {
            return false;
        }
    }
}
