// Stand-in for WPF's System.Windows.Threading.Dispatcher (WindowsBase), whose Mono version throws
// NotImplementedException for the overloads the program calls. Each thread's dispatcher keeps a
// hidden WinForms control created on that thread and runs delegates on it through the control.
using System.Windows.Forms;

namespace System.Windows.Threading
{
    public enum DispatcherPriority
    {
        Normal = 9
    }

    public sealed class Dispatcher
    {
        [ThreadStatic]
        private static Dispatcher current;

        private readonly Control control;

        private Dispatcher()
        {
            control = new Control();
            control.CreateControl();
            IntPtr handle = control.Handle;
        }

        public static Dispatcher CurrentDispatcher
        {
            get
            {
                if (current == null)
                {
                    current = new Dispatcher();
                }
                return current;
            }
        }

        public object BeginInvoke(Delegate method, DispatcherPriority priority, params object[] args)
        {
            return control.BeginInvoke(method, args);
        }

        public object Invoke(Delegate method, params object[] args)
        {
            return control.Invoke(method, args);
        }
    }
}
