using System.Threading;
using System.Windows.Forms;

namespace galnonia.Class
{
    /// <summary>
    /// The UI thread's synchronization context, for Mono. Mono's System.Net awaits without
    /// ConfigureAwait(false), so a server call made on the UI thread posts its own continuation
    /// to that thread while the thread waits for the call, and the call hangs until its timeout.
    /// Await continuations run on the thread pool here, as they do on .NET (the program itself
    /// awaits nothing); everything else, BackgroundWorker's events among them, goes to WinForms.
    /// </summary>
    internal class UISynchronizationContext : SynchronizationContext
    {
        private readonly SynchronizationContext winForms = new WindowsFormsSynchronizationContext();

        /// <summary>
        /// Makes it the current thread's context; WinForms no longer puts its own in its place
        /// when a control is made.
        /// </summary>
        internal static void Install()
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SynchronizationContext.SetSynchronizationContext(new UISynchronizationContext());
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            if (d.Method.DeclaringType.FullName.StartsWith("System.Threading.Tasks."))
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(d), state);
            }
            else
            {
                winForms.Post(d, state);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            winForms.Send(d, state);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
