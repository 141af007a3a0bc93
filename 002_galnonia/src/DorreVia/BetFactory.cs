/*
 * Holds bet definitions received from the server. A BetGroup is parsed from one '!'-separated
 * record and keeps its bets in a dictionary keyed by IdBet. Each Bet registers itself with the
 * group passed to its constructor. That registration is the only shown path into the dictionary,
 * so a Bet can be found through GetByIdBet only after it has been constructed with its group.
 */
using System;
using System.Collections.Generic;

namespace DorreVia
{
  internal class Bet
  {
    private Bet() { }
    
    internal Bet(int IdBet, string Name, double ValueFrom, double ValueTo, BetGroup BG)
    {
      this.intIdBet = IdBet;
      this.strName = Name;
      this.dblValueFrom = ValueFrom;
      this.dblValueTo = ValueTo;
      this.BetGroup = BG;
      // If the group already holds a Bet with this IdBet, this one is not registered, but its
      // BetGroup field still points to the group.
      this.BetGroup.AddBet(this);
    }
    
    internal int IdBet
    {
      get { return intIdBet; }
    }

    internal string Name
    {
      get { return strName; }
    }

    internal double ValueFrom
    {
      get { return dblValueFrom; }    
    }

    internal double ValueTo
    {
      get { return dblValueTo; }    
    }

    internal BetGroup BetGroup;

    int intIdBet;
    string strName = "";
    double dblValueFrom;
    double dblValueTo;
  }

  internal class BetGroup
  {
    private BetGroup() { }

    /// <summary>
    /// How the server maps a group's bets to results; compared with MappingType.
    /// </summary>
    internal enum MappingTypes
    {
      Unknown = 0,
      Regular = 1,
      CorrectScore = 2,
      DrawHalfTime = 3
    }

    internal BetGroup(string BetGroupData)
    {         
      // The record must have exactly eight fields, in this order: id, event type id, name, short
      // name, min value, max value, value increment and mapping type. For example,
      // '5!1!Total!T!0.5!9.5!1!1' has eight fields.
      string[] arrData = BetGroupData.Split(new char[] { '!' });
      if (arrData.Length != 8)
      {
        throw new InvalidOperationException("Invalid input string.");
      }

      // Numbers are parsed with '.' as the decimal separator whatever the machine's culture, so
      // '2.5' reads as 2.5 even where ',' is the local separator.
      System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
      nfi.NumberDecimalSeparator = ".";

      this.intIdBetGroup = Convert.ToInt32(arrData[0]);
      this.EventType = ArbSync.AllEventTypes.GetById(Convert.ToInt32(arrData[1]));
      this.strName = arrData[2];
      this.strShortName = arrData[3];
      this.dblMinValue = Convert.ToDouble(arrData[4], nfi);
      this.dblMaxValue = Convert.ToDouble(arrData[5], nfi);
      this.dblValueIncrement = Convert.ToDouble(arrData[6], nfi);
      this.intMappingType = Convert.ToInt32(arrData[7]);
    }
    
    internal void AddBet(Bet b)
    {
      // Duplicates are ignored, so the first Bet added under an id is kept.
      if (Bets.ContainsKey(b.IdBet)) return;
      Bets.Add(b.IdBet, b);
    }

    internal Bet GetByIdBet(int IdBet)
    {
      // Throws KeyNotFoundException for an id that is not in the group, rather than returning
      // null.
      return Bets[IdBet];
    }
        
    internal int IdBetGroup
    {
      get { return intIdBetGroup; }
    }
    
    internal string Name
    {
      get { return strName; }
    }

    internal string ShortName
    {
      get { return strShortName; }
    }

    internal double ValueIncrement
    {
      get { return dblValueIncrement; }
    }

    internal double MinValue
    {
      get { return dblMinValue; }
    }

    internal double MaxValue
    {
      get { return dblMaxValue; }
    }

    internal bool IsValueType
    {
      get
      {
        // True only for a positive increment such as 0.5; zero or a negative increment gives
        // false.
        return dblValueIncrement > 0;
      }
    }

    internal int MappingType
    {
      get { return intMappingType; }
    }

    internal EventType EventType;
           
    Dictionary<int, Bet> Bets = new Dictionary<int, Bet>();    
    
    int intIdBetGroup;
    string strName = "";
    string strShortName = "";
    double dblValueIncrement;
    double dblMinValue;
    double dblMaxValue;
    int intMappingType;
  }
}
