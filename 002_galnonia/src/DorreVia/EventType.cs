/*
 * Holds the lookup data behind events. Event wraps one event and raises PropertyChanged for
 * binding; EventType and BookieSite each parse one '!'-separated record and fetch an optional icon
 * from a download link on a background thread; EventTypes indexes event types by id and keeps a
 * Basic sublist. An Event reads its type id, display id and type name through the EventType it
 * holds, so that reference must be set before those properties are read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using System.Net;
using System.IO;
using System.Threading;

namespace DorreVia
{
    [DataObject]
    internal class Event : INotifyPropertyChanged
    {
        #region Variables

        private EventCollection owner;
        /// <summary>
        /// Stays -1 only for an instance made by the private constructor; the public one always
        /// overwrites it.
        /// </summary>
        private long lngIdEvent = -1;
        /// <summary>
        /// A public field read on every access to IdEventType, IdEventType_Display and
        /// EventTypeName, so replacing it changes all three, and a null here makes them throw
        /// NullReferenceException.
        /// </summary>
        internal EventType EventType;

        private string strName = "";
        private string strPath = "";
        private DateTime dtStarts = new DateTime();

        #endregion Variables

        #region Startup

        private Event() { }
        /// <summary>
        /// Stores the values as given; only the Name and Path setters trim, so text passed here
        /// keeps its surrounding spaces.
        /// </summary>
        internal Event(EventCollection Owner, long IdEvent,
                     EventType et, string Name, string Path, DateTime Starts)
        {
            owner = Owner;
            lngIdEvent = IdEvent;
            EventType = et;
            strName = Name;
            strPath = Path;
            dtStarts = Starts;
        }

        #endregion Startup

        #region Public

        public event PropertyChangedEventHandler PropertyChanged;

        public long IdEvent { get { return lngIdEvent; } }

        public string Name
        {
            get { return strName; }
            set
            {
                // Comparison is made after trimming, so setting " Final " on a name already
                // "Final" changes nothing and raises no event; a null value throws at Trim.
                string newVal = value.Trim();
                if (newVal != strName)
                {
                    strName = newVal;

                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Name"));
                    }
                }
            }
        }

        public string Path
        {
            get { return strPath; }
            set
            {
                string newVal = value.Trim();
                if (newVal != strPath)
                {
                    strPath = newVal;

                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Path"));
                    }
                }
            }
        }

        public DateTime Starts
        {
            get { return dtStarts; }
            set
            {
                // Raises Starts only on a real change, so reassigning the same moment notifies no
                // listener.
                if (value != dtStarts)
                {
                    dtStarts = value;

                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Starts"));
                    }
                }
            }
        }

        public int IdEventType { get { return EventType.IdEventType; } }
        public int IdEventType_Display { get { return EventType.IdEventType_Display; } }

        public string EventTypeName { get { return EventType.Name; } }

        #endregion Public
    }

    internal class BookieSite : IDisposable
    {
        private int intIdSite;
        private System.Drawing.Bitmap bmpIcon;

        private string strDownloadLink = "";

        private string strName = "";
        private string strLink = "";
        private string strIconName = "";

        internal BookieSite(string DownloadLink, string strData)
        {
            // Expects id!name!link with an optional fourth icon part; "7!Site!x" gives id 7 and no
            // icon, fewer than three parts throws IndexOutOfRangeException and a non-numeric id
            // throws FormatException.
            string[] dataToparse = strData.Split('!');

            strDownloadLink = DownloadLink;
            intIdSite = Convert.ToInt32(dataToparse[0]);

            strName = dataToparse[1];
            strLink = dataToparse[2];

            // The download starts on its own thread so the constructor returns without waiting for
            // the network.
            if (dataToparse.Length > 3 && dataToparse[3].Trim() != "")
            {
                strIconName = dataToparse[3].Trim();

                Thread th = new Thread(LoadIcon);
                th.Start();
            }
        }

        public void Dispose()
        {
            if (bmpIcon != null)
            {
                bmpIcon.Dispose();
                bmpIcon = null;
            }
        }

        private void LoadIcon()
        {
            // Serves both the background thread and the Icon getter: once a bitmap exists nothing
            // is fetched again, while a failed download leaves it null and is tried again on the
            // next read.
            if (bmpIcon != null || strIconName == "" || strDownloadLink == "")
            {
                return;
            }

            WebClient wc = new WebClient();
            byte[] imgData = null;
            try
            {
                // The address is the link and icon name joined as they are, so the link must
                // already end with any separator the name needs.
                imgData = wc.DownloadData(strDownloadLink + strIconName);
            }
            catch
            {
                // A download failure is swallowed, leaving Icon null rather than throwing to the
                // caller.
                return;
            }
            finally
            {
                wc.Dispose();
            }

            MemoryStream mem = new MemoryStream(imgData);
            try
            {
                // GDI+ reads an image from its stream for as long as it lives, so the icon is a copy
                // that outlives the stream closed below.
                using (System.Drawing.Image img = System.Drawing.Image.FromStream(mem))
                    bmpIcon = new System.Drawing.Bitmap(img);
            }
            catch
            {
            }
            finally
            {
                mem.Close();
                mem.Dispose();
            }
        }

        public int IdSite
        {
            get { return intIdSite; }
        }

        public string Name
        {
            get { return strName; }
        }

        public string Link
        {
            get { return strLink; }
        }

        public System.Drawing.Bitmap Icon
        {
            // Reading Icon before the background load has finished downloads on the caller's
            // thread and can block it.
            get { LoadIcon(); return bmpIcon; }
        }
    }

    internal class EventType : IDisposable
    {
        private int intIdEventType, intIdEventType_Display;
        private System.Drawing.Bitmap bmpIcon;

        private string strDownloadLink = "";

        private string strName = "";
        private string strName_Display = "";
        private string strIconName = "";

        internal EventType(string DownloadLink, string strData)
        {
            // Expects typeId!displayId!name!displayName with an optional fifth icon part;
            // "5!5!Goal!Goal" is a basic type because both ids match, and fewer than four parts
            // throws.
            string[] dataToparse = strData.Split('!');

            strDownloadLink = DownloadLink;
            intIdEventType = Convert.ToInt32(dataToparse[0]);
            intIdEventType_Display = Convert.ToInt32(dataToparse[1]);

            strName = dataToparse[2];
            strName_Display = dataToparse[3];

            // As with sites, only a non-blank fifth part triggers a background icon download.
            if (dataToparse.Length > 4 && dataToparse[4].Trim() != "")
            {
                strIconName = dataToparse[4].Trim();

                Thread th = new Thread(LoadIcon);
                th.Start();
            }
        }

        public void Dispose()
        {
            if (bmpIcon != null)
            {
                bmpIcon.Dispose();
                bmpIcon = null;
            }
        }

        private void LoadIcon()
        {
            if (bmpIcon != null || strIconName == "" || strDownloadLink == "")
            {
                return;
            }

            WebClient wc = new WebClient();
            byte[] imgData = null;
            try
            {
                imgData = wc.DownloadData(strDownloadLink + strIconName);
            }
            catch
            {
                return;
            }
            finally
            {
                wc.Dispose();
            }

            MemoryStream mem = new MemoryStream(imgData);
            try
            {
                // GDI+ reads an image from its stream for as long as it lives, so the icon is a copy
                // that outlives the stream closed below.
                using (System.Drawing.Image img = System.Drawing.Image.FromStream(mem))
                    bmpIcon = new System.Drawing.Bitmap(img);
            }
            catch
            {
            }
            finally
            {
                mem.Close();
                mem.Dispose();
            }
        }


        public int IdEventType
        {
            get { return intIdEventType; }
        }

        public int IdEventType_Display
        {
            get { return intIdEventType_Display; }
        }

        public string Name
        {
            get { return strName; }
        }

        public string Name_Display
        {
            get { return strName_Display; }
        }

        public System.Drawing.Bitmap Icon
        {
            get { LoadIcon(); return bmpIcon; }
        }
    }

    internal class EventTypes : Collection<EventType>
    {
        /// <summary>
        /// Keyed by IdEventType; a duplicate id makes Add throw before the list or Basic is
        /// touched, so the three stores stay in step.
        /// </summary>
        private Dictionary<int, EventType> dctAll = new Dictionary<int, EventType>();
        /// <summary>
        /// Holds only types whose display id equals their own id, in the order they were added.
        /// </summary>
        internal Collection<EventType> Basic = new Collection<EventType>();

        internal EventTypes() : base() { }

        /// <summary>
        /// Hides rather than overrides the base Add, so an item added through a
        /// Collection&lt;EventType&gt; reference reaches neither the dictionary nor Basic.
        /// </summary>
        new internal void Add(EventType item)
        {
            dctAll.Add(item.IdEventType, item);
            if (item.IdEventType == item.IdEventType_Display)
                this.Basic.Add(item);

            base.Add(item);
        }

        /// <summary>
        /// Removing an item that was never in Basic just leaves Basic as it is.
        /// </summary>
        new internal void Remove(EventType item)
        {
            dctAll.Remove(item.IdEventType);
            this.Basic.Remove(item);
            base.Remove(item);
        }

        new internal void Clear()
        {
            dctAll.Clear();
            this.Basic.Clear();
            base.Clear();
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing, so callers must check the result.
        /// </summary>
        internal EventType GetById(int IdEventType)
        {
            if (dctAll.ContainsKey(IdEventType))
                return dctAll[IdEventType];
            
            return null;
        }
    }
}
