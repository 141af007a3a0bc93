/*
 * Extends the WinForms WebBrowser by adding a second sink to the ActiveX control's
 * DWebBrowserEvents2 connection point. When WinForms creates its own sink, a nested handler is
 * connected through a cookie. Its NewWindow3 calls OnNewWindow3 and then copies the handlers'
 * PPDisp and Cancel back to the control. AttachInterfaces keeps the native IWebBrowser2 so that
 * Application can be read and RegisterAsBrowser pushed to it. DetachInterfaces and DetachSink drop
 * both again. The COM interfaces declare only the members used, each bound by DispId through
 * IDispatch.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace galnonia
{
    /// <summary>
    /// WebBrowser that also raises NewWindow3 (a page opening a new window), so the owner can load
    /// the new window in a browser of its own.
    /// </summary>
    public class ExtendedWebBrowser : WebBrowser
    {
        /// <summary>
        /// The connection of events to the control's DWebBrowserEvents2 point, kept so DetachSink
        /// can disconnect it.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        private WebBrowserExtendedEvents events;
        /// <summary>
        /// Set only between AttachInterfaces and DetachInterfaces; Application reads through it.
        /// </summary>
        private IWebBrowser2 axIWebBrowser2;
        /// <summary>
        /// Holds the setting while no native object exists, so it can be applied in
        /// AttachInterfaces.
        /// </summary>
        private bool registerAsBrowser;

        public event EventHandler<NewWindow3EventArgs> NewWindow3;

        /// <summary>
        /// The browser's automation object; handed back as PPDisp so a new window opens in this
        /// browser.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Application
        {
            get { return axIWebBrowser2.Application; }
        }

        /// <summary>
        /// Lets the browser be found as a target of window.open; kept here and handed to the
        /// browser object once it exists.
        /// </summary>
        [DefaultValue(false)]
        public bool RegisterAsBrowser
        {
            get { return registerAsBrowser; }
            set
            {
                registerAsBrowser = value;
                if (axIWebBrowser2 != null)
                {
                    axIWebBrowser2.RegisterAsBrowser = value;
                }
            }
        }

        protected override void AttachInterfaces(object nativeActiveXObject)
        {
            axIWebBrowser2 = (IWebBrowser2)nativeActiveXObject;
            // Applies a value set before the control existed, before the base class attaches its
            // own interfaces.
            axIWebBrowser2.RegisterAsBrowser = registerAsBrowser;
            base.AttachInterfaces(nativeActiveXObject);
        }

        protected override void DetachInterfaces()
        {
            axIWebBrowser2 = null;
            base.DetachInterfaces();
        }

        protected override void CreateSink()
        {
            base.CreateSink();
            events = new WebBrowserExtendedEvents(this);
            // Advises the ActiveX instance's DWebBrowserEvents2 point, so the control calls events
            // alongside the sink WinForms creates in base.CreateSink.
            cookie = new AxHost.ConnectionPointCookie(this.ActiveXInstance, events, typeof(DWebBrowserEvents2));
        }

        protected override void DetachSink()
        {
            if (cookie != null)
            {
                // Ends the extra connection before the base class detaches its own sink; clearing
                // cookie makes a second DetachSink do nothing here.
                cookie.Disconnect();
                cookie = null;
            }
            base.DetachSink();
        }

        /// <summary>
        /// Handlers may set PPDisp and Cancel on e, and the sink copies both back to the control
        /// after this returns.
        /// </summary>
        protected virtual void OnNewWindow3(NewWindow3EventArgs e)
        {
            if (NewWindow3 != null)
            {
                NewWindow3(this, e);
            }
        }

        /// <summary>
        /// StandardOleMarshalObject makes COM use standard marshalling for this object, so the
        /// control's calls come through its apartment.
        /// </summary>
        private class WebBrowserExtendedEvents : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private ExtendedWebBrowser browser;

            public WebBrowserExtendedEvents(ExtendedWebBrowser browser)
            {
                this.browser = browser;
            }

            /// <summary>
            /// Only PPDisp and Cancel go back to the control; dwFlags and both URLs are not passed
            /// to the handlers.
            /// </summary>
            public void NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
            {
                NewWindow3EventArgs e = new NewWindow3EventArgs(ppDisp);
                browser.OnNewWindow3(e);
                // Written back through ref. A handler that puts another browser's Application here
                // makes the new window open in that browser; Cancel set to true stops the window.
                ppDisp = e.PPDisp;
                Cancel = e.Cancel;
            }
        }
    }

    /// <summary>
    /// Dispatch-only event interface of the browser control; only NewWindow3 is declared, bound by
    /// DispId 273.
    /// </summary>
    [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC0D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface DWebBrowserEvents2
    {
        [DispId(273)]
        void NewWindow3([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel, [In] uint dwFlags, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrlContext, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
    }

    /// <summary>
    /// Browser interface reached through IDispatch; only Application and RegisterAsBrowser are
    /// declared, each by its DispId.
    /// </summary>
    [ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FOleAutomation)]
    internal interface IWebBrowser2
    {
        [DispId(200)]
        object Application { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(552)]
        bool RegisterAsBrowser { get; set; }
    }

    /// <summary>
    /// Cancel comes from CancelEventArgs and is false unless a handler sets it.
    /// </summary>
    public class NewWindow2EventArgs : CancelEventArgs
    {
        private object ppDisp;

        public NewWindow2EventArgs(object ppDisp)
        {
            this.ppDisp = ppDisp;
        }

        /// <summary>
        /// The browser the new window is to open in.
        /// </summary>
        public object PPDisp
        {
            get { return ppDisp; }
            set { ppDisp = value; }
        }
    }

    /// <summary>
    /// Adds nothing to its base; the sink raises this type with ppDisp only.
    /// </summary>
    public class NewWindow3EventArgs : NewWindow2EventArgs
    {
        public NewWindow3EventArgs(object ppDisp)
            : base(ppDisp)
        {
        }
    }
}
