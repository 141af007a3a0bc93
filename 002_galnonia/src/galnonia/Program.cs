using System;
using System.Windows.Forms;
using System.Threading;
using System.Windows.Threading;
using galnonia.Class;
using galnonia.UI;
using DorreVia;
using Application = System.Windows.Forms.Application;

namespace galnonia
{
    static class Program
    {
        public static bool IsAutoLogin=false;
        public static bool IsFormVisible = false;
        public static FormWindowState fwsState = FormWindowState.Normal;
        public static string strHeadLine = "RalvaRen - Ultimate Arbitrage Tool";
        public static int intIdTypeOfUser = -1;
        public static bool IsHaveMessages = true;
        private static Dispatcher dspUI;

       

        [STAThread]
        static void Main(string[] args)
        {
            bool isNew;
            // The mutex is held for the whole lifetime of Main, so a second launch sees isNew
            // false while this copy runs; the using block releases it only after the main window
            // closes.
            using (Mutex mutex = new Mutex(true, "RalvaRenAppilcation", out isNew))
            {
            
                if (isNew)
                {
                    // Handlers are attached before any form is created so errors raised during
                    // login are also caught.
                    Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                    // Set the unhandled exception mode to force all Windows Forms errors to go through   our handler 
                    Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                    // Add the event handler for handling non-UI thread exceptions to the event. 
                    AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledException);

                    DorreVia.User.UserLoggedOut += new DorreVia.User.LoguoutDelegate(User_UserLoggedOut);
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // Under Mono, server calls made on this thread need it (see UISynchronizationContext).
                    // It makes the thread's marshaling window, so it comes after the calls above,
                    // which .NET refuses once a window exists.
                    UISynchronizationContext.Install();
                    dspUI = Dispatcher.CurrentDispatcher;

                    // Only the first argument is checked, and a substring match is enough to take
                    // the minimized, automatic login path.
                    if (args != null && args.Length > 0 && args[0].IndexOf("SystemStartUp") > -1)
                    {
                        UI.frmLogin f = new UI.frmLogin();
                        f.SetAutoStart(true);
                        f.WindowState = FormWindowState.Minimized;
                        f.ShowDialog();  f.Close(); f.Dispose();

                        // A session id of five characters or fewer is treated as a failed or
                        // cancelled login, and the process ends without showing the main window.
                        if (DorreVia.User.SessionID.Length > 5)
                        {
                            frmMain m = new frmMain();

                            // IsAutoLogin is read only after the login dialog closes, so the
                            // dialog must set it before returning.
                            if (IsAutoLogin == false)
                            {
                                m.SetAutoStart(false);
                            }
                            else
                            {
                                m.SetAutoStart(true);
                                m.WindowState = FormWindowState.Minimized;
                            }

                            Application.Run(m);
                        }
                    }
                    else
                    {
                        UI.frmLogin f = new UI.frmLogin();
                        f.SetAutoStart(false);
                        f.ShowDialog(); f.Close(); f.Dispose();

                        if (DorreVia.User.SessionID.Length > 5)
                        {
                            frmMain m = new frmMain();
                            m.SetAutoStart(false);
                            Application.Run(m);
                        }
                    }
                }
                else
                {
                    // send our Win32 message to make the currently running instance
                    // jump on top of all the other windows
                    NativeMethods.PostMessage((IntPtr)NativeMethods.HWND_BROADCAST,NativeMethods.WM_SHOWME, IntPtr.Zero, IntPtr.Zero);
                    
                }// end if/else

            } // end using
            
        }

        
        private static void User_UserLoggedOut(LogoutEventArgs e)
        {
            // Warnings are shown only while a form is visible and not minimized, so a copy running
            // minimized restarts without a dialog.
            if (IsFormVisible == true && fwsState != FormWindowState.Minimized)
            {
                string msg = "You are logged out. ";
                if (!String.IsNullOrEmpty(e.Message))
                {
                    msg += ("Message: " + e.Message);
                }
                MessageBox.Show(msg, "Logged out", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            LogOut();

        }

        public static void LogOut()
        {
            Settings.ClearPassword();
            
            RestartApplication();

        }

        private static void RestartApplication()
        {
            // Exit only posts close requests; the short sleep gives forms time to close and Main
            // time to release the mutex before a new copy starts, which would otherwise only bring
            // this one to the front. It runs on a thread of its own, as sleeping on the UI thread
            // would hold the forms and the mutex, and that thread keeps the process until it is done.
            // Exit closes and disposes the forms on the calling thread under Mono, so it is queued to
            // the UI thread: a forced logout or an error on another thread hands it there, and an
            // error in a form's Load lets that form finish opening before it is disposed.
            dspUI.BeginInvoke(new MethodInvoker(Application.Exit), DispatcherPriority.Normal);

            new Thread(delegate()
            {
                Thread.Sleep(300);

                try
                {
                    System.Diagnostics.Process prc = new System.Diagnostics.Process();
                    // The restart path is fixed to this file name in the startup folder, and no
                    // arguments are passed, so a restarted copy never takes the system start branch.
                    // Any failure to start is swallowed.
                    // Combined, not joined with a backslash: under Mono the new copy would look for its
                    // assemblies in the wrong folder.
                    prc.StartInfo.FileName = System.IO.Path.Combine(Application.StartupPath, "galnonia.exe");
                    prc.Start();
                }
                catch {}
            }).Start();
        }

        public static void ShowMessage()
        {
            if (IsFormVisible == true && fwsState != FormWindowState.Minimized)
            {
                string msg = "The application has encountered an unexpected error. Sorry for the incovenience. Application will be restarted.";
                MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
       
        public static void Application_ThreadException(object sender, ThreadExceptionEventArgs t)
        {
            Log.LogError("Unexpected error, Unhandled Thread Exception", t.Exception);
            ShowMessage();
            RestartApplication();
        }

        public static void UnhandledException(object sender, UnhandledExceptionEventArgs t)
        {

            // ExceptionObject can be a non-Exception object, so it is wrapped to give the logger
            // an Exception.
            if (t.ExceptionObject is Exception)
            {
                Log.LogError("Unexpected error,Unhandled UI Exception", (Exception)t.ExceptionObject);
            }
            else
            {
                Exception ex = new Exception("Ne prepoznaje kao exception");
                Log.LogError("Unexpected error" + t.ExceptionObject, ex);
            }

            ShowMessage();
            RestartApplication();
        }
        

    }
}
