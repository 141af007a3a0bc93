/*
 * Keeps an observable list of events alongside a dictionary keyed by IdEvent, so lookups by id are
 * direct while bound views still get change notifications. The hidden Add, Insert, Remove,
 * RemoveAt and Clear keep both stores in step. Calls made through an ObservableCollection<Event>
 * reference reach the base methods and skip the dictionary. FindByIdEvent can fetch a missing
 * event from the server through LoadEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DorreVia
{
  internal class EventCollection : ObservableCollection<Event>
  {    
    private Dictionary<long, Event> dctEvents = new Dictionary<long,Event>();
   
    internal EventCollection() : base ()
    {
    }

    internal EventCollection(IEnumerable<Event> Events) : base(Events)
    {
      foreach (Event e in Events)
      {
        // Dictionary.Add throws on a duplicate IdEvent, so the source must hold each id only once.
        dctEvents.Add(e.IdEvent, e);
      }
    }

    internal EventCollection(List<Event> Events) : base(Events)
    {
      foreach (Event e in Events)
      {
        dctEvents.Add(e.IdEvent, e);
      }
    }
    
    
    internal new void Add(Event item)    
    {      
      dctEvents.Add(item.IdEvent, item);
      base.Add(item);       
    }

    internal new void Clear()
    {
      dctEvents.Clear();
      base.Clear();
    }

    internal new void Insert(int index, Event item)
    {
      dctEvents.Add(item.IdEvent, item);
      base.Insert(index, item);
    }

    internal new void Remove(Event item)
    {
      dctEvents.Remove(item.IdEvent);
      base.Remove(item);
    }

    internal new void RemoveAt(int index)
    {
      // The indexer throws for an out-of-range index before anything is removed from the
      // dictionary.
      Event e = this[index];
      if (e != null)
      {
        dctEvents.Remove(e.IdEvent);
      }
      base.RemoveAt(index);
    }

    internal Event FindByIdEvent(long IdEvent, bool isForceLoad)
    {
      if (!dctEvents.ContainsKey(IdEvent))
      {
        if (isForceLoad)
        {
          // The dictionary is checked again because LoadEvent returns without adding anything when
          // the proxy is disconnected or the server answers 'error'.
          LoadEvent(IdEvent);
          if (!dctEvents.ContainsKey(IdEvent))
            return null;
        }
        else
          return null;
      }

      return dctEvents[IdEvent];
    }
   
    private void LoadEvent(long IdEvent)
    {
      string strEvent = ServerProxy.GetEvent(IdEvent);
      if (!ServerProxy.IsConnected)
        return;

      if (strEvent.ToLower().Trim() == "error")
        return;

      // Field 1 is the event type id, fields 2 and 3 are text passed to the Event constructor, and
      // field 4 is the start time, converted from server time to local time.
      string[] arrEvent = strEvent.Split(new char[] { '!' });
      EventType et = ArbSync.AllEventTypes.GetById(Convert.ToInt32(arrEvent[1]));
      DateTime dtEventStart = TimeConverter.DateFromString(arrEvent[4].Trim());
      dtEventStart = TimeConverter.GetLocalTimeFromServerTime(dtEventStart, false);
      Event e = new Event(this, IdEvent, et, arrEvent[2].Trim(), arrEvent[3].Trim(), dtEventStart);

      // Adds straight to the dictionary and the base list, bypassing the hidden Add.
      dctEvents.Add(e.IdEvent, e);
      base.Add(e);
    }   
  }
}
