// Stand-in for the real server program: hosts MBWCFService with ServiceHost + BasicHttpBinding on 127.0.0.1
// and serves the icon files (PNGs drawn from the data file's colours and site names) over HTTP.
// Usage: Server.exe [data.xml] [wcfPort (8733)] [httpPort (8734)]; tests: StandInServer.Start(...) / Stop().
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Threading;
using DorreVia.MBWCF;

namespace Stubs.Server
{
    public class StandInServer : IDisposable
    {
        public MBWCFService Service { get; private set; }
        public string WcfAddress { get; private set; }
        public string IconsLink { get; private set; }

        private ServiceHost host;
        private HttpListener listener;

        public static int Main(string[] args)
        {
            string strData = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml");
            int wcfPort = args.Length > 1 ? int.Parse(args[1]) : 8733;
            int httpPort = args.Length > 2 ? int.Parse(args[2]) : 8734;
            using (StandInServer s = Start(strData, wcfPort, httpPort))
            {
                Console.WriteLine("Stand-in server: " + s.WcfAddress + " and " + s.IconsLink + ", data " + Path.GetFullPath(strData));
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        public static StandInServer Start(string DataFile, int WcfPort, int HttpPort)
        {
            StandInServer s = new StandInServer();
            s.WcfAddress = "http://127.0.0.1:" + WcfPort + "/MBWCF";
            s.IconsLink = "http://127.0.0.1:" + HttpPort + "/icons/";
            s.Service = new MBWCFService(DataFile, s.IconsLink);
            // Drawn here, on the starting thread, so the requests, which come in together while the
            // program draws its windows, find them ready (see Icon).
            foreach (string name in s.Service.Data.Sites.Select(x => x.Icon).Concat(s.Service.Data.EventTypes.Select(x => x.Icon)))
                s.Icon(name);

            s.listener = new HttpListener();
            s.listener.Prefixes.Add(s.IconsLink);
            s.listener.Start();
            s.listener.BeginGetContext(s.OnRequest, null);

            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = 64 * 1024 * 1024;
            binding.MaxBufferSize = 64 * 1024 * 1024;
            binding.ReaderQuotas.MaxStringContentLength = 64 * 1024 * 1024;
            binding.ReaderQuotas.MaxArrayLength = 64 * 1024 * 1024;
            s.host = new ServiceHost(s.Service);
            s.host.AddServiceEndpoint(typeof(IMBWCF), binding, s.WcfAddress);
            s.host.Open();
            return s;
        }

        public void Stop()
        {
            if (host != null)
            {
                try { host.Close(); } catch { host.Abort(); }
                host = null;
            }
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void OnRequest(IAsyncResult ar)
        {
            HttpListener l = listener;
            if (l == null)
                return;
            HttpListenerContext ctx;
            try
            {
                ctx = l.EndGetContext(ar);
                l.BeginGetContext(OnRequest, null);
            }
            catch
            {
                return;
            }
            try
            {
                byte[] png = Icon(Path.GetFileName(ctx.Request.Url.AbsolutePath));
                if (png == null)
                {
                    ctx.Response.StatusCode = 404;
                }
                else
                {
                    ctx.Response.ContentType = "image/png";
                    ctx.Response.OutputStream.Write(png, 0, png.Length);
                }
            }
            finally
            {
                ctx.Response.Close();
            }
        }

        private static readonly Dictionary<string, byte[]> drawn = new Dictionary<string, byte[]>();

        /// <summary>
        /// A PNG for this icon name in the colour the data file gives it: a sport's is a 16x16 square;
        /// a bookmaker's is an 86x17 logo with the site's name, which fits the bookie filter's
        /// 88x19 picture box (border included).
        /// </summary>
        private byte[] Icon(string Name)
        {
            DataFile d = Service.Data;
            DataSite site = d.Sites.FirstOrDefault(x => x.Icon == Name);
            string color = site != null ? site.Color : d.EventTypes.Where(x => x.Icon == Name).Select(x => x.Color).FirstOrDefault();
            if (color == null)
                return null;
            // Each is drawn once, under a lock: libgdiplus draws text with pango, which crashes when
            // several threads draw at once.
            string key = Name + "|" + color + "|" + (site != null ? site.Name : "");
            lock (drawn)
            {
                byte[] png;
                if (drawn.TryGetValue(key, out png))
                    return png;
                using (Bitmap bmp = site != null ? new Bitmap(86, 17) : new Bitmap(16, 16))
                using (Graphics g = Graphics.FromImage(bmp))
                using (MemoryStream ms = new MemoryStream())
                {
                    Color c = ColorTranslator.FromHtml(color);
                    if (site != null)
                    {
                        g.Clear(c);
                        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                        using (Font f = new Font(FontFamily.GenericSansSerif, 7.5f, FontStyle.Bold))
                        using (StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
                            g.DrawString(site.Name, f, c.GetBrightness() > 0.6f ? Brushes.Black : Brushes.White, new RectangleF(0, 0, bmp.Width, bmp.Height), sf);
                    }
                    else
                    {
                        using (SolidBrush b = new SolidBrush(c))
                            g.FillRectangle(b, 1, 1, 14, 14);
                        using (Pen p = new Pen(Color.FromArgb(c.R / 2, c.G / 2, c.B / 2)))
                            g.DrawRectangle(p, 1, 1, 13, 13);
                    }
                    bmp.Save(ms, ImageFormat.Png);
                    png = ms.ToArray();
                }
                drawn[key] = png;
                return png;
            }
        }
    }
}
