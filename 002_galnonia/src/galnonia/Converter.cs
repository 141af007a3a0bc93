/*
 * Static helpers that turn text into values: a query-string value by key, decimal numbers written
 * with either ',' or '.', odds in several notations converted to one decimal multiplier, and dates
 * read against a custom format string. Most parsers swallow conversion errors and return 0.
 * ConvertToQuote picks a notation from the text's shape and dispatches to the matching converter.
 * ConvertToDateTime fills in only the parts its format names and takes the rest from a base date.
 */
using System;
using System.Text.RegularExpressions;

namespace galnonia 
{
  public static class Converter 
  {
    public static string VratiVrednostUrlGetKljuca(string strUrl, string strUrlGetKljuc)
    {
      string strVal = "";
      if (strUrl == "" || strUrlGetKljuc == "")
      {
        return strVal;
      }
      // The key must follow '?' or '&' and be followed by '='. The key text goes into the pattern
      // unescaped, so a character such as '.' acts as a regex symbol. Example: URL
      // 'a.php?id=7&x=1' with key 'id' yields '?id=7&x=1', then '=7&x=1', then '7'. A missing key
      // or empty value gives an empty string.
      Regex r = new Regex("((\\&)|(\\?)){1}" + strUrlGetKljuc + "=");
      Match m = r.Match(strUrl);
      if(m.Success)
      {
        strVal = strUrl.Substring(m.Index).Trim();
        strVal = strVal.Substring(strVal.IndexOf("=")).Trim();
        if(strVal.Length > 1)
        {
          strVal = strVal.Substring(1).Trim();
          // Matches the next '&' or the end of the string, so the value stops before the following
          // parameter.
          r = new Regex("((\\&)|$)");
          m = r.Match(strVal);
          if(m.Success)
          {
            strVal = strVal.Substring(0, m.Index).Trim();
          }
        }
        else
        {
          strVal = "";
        }
      }
      return strVal;
    }

    public static double ConvertToDouble(string strInput)
    {
      double dblOutput = 0;      

      strInput = strInput.Trim();
      
      // The last ',' or '.' is taken as the decimal separator whatever the culture. All separators
      // are removed and the digits are divided by 10 to the power of the digit count after it.
      // Example: '1.234,56' has 2 digits after the last separator, so 123456 / 100 = 1234.56.
      // '1,000' reads as 1, since three trailing digits count as decimals.
      int GDS = Math.Max(strInput.LastIndexOf(","), strInput.LastIndexOf("."));

      if (GDS < 0)
      {
        try
        {
          // Without a separator, Convert uses the current culture, and a failed parse leaves 0.
          dblOutput = Convert.ToDouble(strInput);
        }
        catch { }

        return dblOutput;
      }

      GDS = strInput.Length - GDS - 1;

      strInput = strInput.Replace(",", "").Replace(".", "");
      try
      {
        dblOutput = Convert.ToDouble(strInput);
      }
      catch { }
      
      dblOutput = dblOutput / Math.Pow(10, GDS);
      return dblOutput;
    }

    public static double ConvertToAmericanQuote(string strInput)
    {
      Regex r = new Regex("\\s");
      strInput = r.Replace(strInput, "").ToLower().Trim();
      // Input without a sign is treated as positive American odds.
      if (strInput.IndexOf("-") == -1 && strInput.IndexOf("+") == -1)
      {
        strInput = "+" + strInput;
      }

      double dblRetVal = 0;
      
      double dblInput = 0;
      try
      {
        dblInput = Convert.ToDouble(strInput.Substring(1));
      }
      catch { }
      if (dblInput == 0)
      {
        return 0;
      }

      // Example: '-200' gives (200 + 100) / 200 = 1.5, and '+150' gives 250 / 100 = 2.5; both are
      // rounded to two places.
      if (strInput.IndexOf("-") == 0)
      {
        dblRetVal = (dblInput + 100) / dblInput;
      }
      else if (strInput.IndexOf("+") == 0)
      {
        dblRetVal = (dblInput + 100) / 100;
      }
      dblRetVal = Math.Round(dblRetVal, 2);

      return dblRetVal;
    }   

    public static double ConvertToAsianQuote(string strInput)
    {
      Regex r = new Regex("\\s");
      strInput = r.Replace(strInput, "").ToLower().Trim();
      
      double dblRetVal = 0;
      double dblInput = 0;
      try
      {
        dblInput = Convert.ToDouble(strInput);
      }
      catch { }
      if (dblInput == 0)
      {
        return 0;
      }
      
      // Adds 1 to the number, so '0.85' becomes 1.85, rounded to four places.
      dblRetVal = (dblInput + 1);

      dblRetVal = Math.Round(dblRetVal, 4);

      return dblRetVal;
    }

    public static double ConvertToBet24Quote(string strInput)
    {
      Regex r = new Regex("\\s");
      strInput = r.Replace(strInput, "").ToLower().Trim();

      double dblRetVal = 0;
      double dblInput = 0;
      try
      {
        dblInput = Convert.ToDouble(strInput);
      }
      catch { }
      if (dblInput == 0)
      {
        return 0;
      }
      
      // Example: '185' becomes 1.85, rounded to four places.
      dblRetVal = (dblInput/100);

      dblRetVal = Math.Round(dblRetVal, 4);

      return dblRetVal;     
    }

    public static double ConvertToFractionalQuote(string strInput)
    {
      Regex r = new Regex("\\s");
      strInput = r.Replace(strInput, "").ToLower().Trim();

      if (strInput.IndexOf("ev") == 0)
      {
        return 2;
      }

      // '\\' and '-' are accepted as the fraction bar. Example: '5/2' gives (5 + 2) / 2 = 3.5. A
      // zero or missing denominator, or text with no bar at all, returns 0.
      strInput = strInput.Replace("\\", "/").Replace("-", "/");

      double dblRetVal = 0;
      int idx = strInput.IndexOf("/");

      double dblDenominator = 0;
      try
      {
        dblDenominator = Convert.ToDouble(strInput.Substring(idx + 1));
      }
      catch { }
      if (dblDenominator == 0)
      {
        return 0;
      }

      try
      {
        dblRetVal = (Convert.ToDouble(strInput.Substring(0, idx)) + dblDenominator) / dblDenominator;
      }
      catch { }
      dblRetVal = Math.Round(dblRetVal, 2);

      return dblRetVal;
    }

    public static double ConvertToQuote(string strInput)
    {
      strInput = strInput.ToLower().Trim();
      
      if (strInput == "")
      {
        strInput = "0";
      }

      // A '-', '/' or '\\' after the first character, or a leading 'ev', means fractional, so
      // '5-2' is read as 5/2. A leading sign means American, so '-200' goes there. Anything else
      // is read as a plain number through ConvertToDouble.
      if (strInput.IndexOf("-") > 0 || strInput.IndexOf("/") > 0 || strInput.IndexOf("\\") > 0 || strInput.IndexOf("ev") == 0)
      {
        return ConvertToFractionalQuote(strInput);
      }
      else if (strInput.IndexOf("-") == 0 || strInput.IndexOf("+") == 0)
      {
        return ConvertToAmericanQuote(strInput);
      }

      double dblRetVal = 0;
      try
      {
        dblRetVal = Math.Round(ConvertToDouble(strInput), 4);
      }
      catch { }

      return dblRetVal;
    }
    
    public static DateTime ConvertToDateTime(DateTime dtBaseDate, string strInput, string strFormat)
    {
      bool isPM;
      // 'SJ' in the format marks compact input. Eight characters get dashes after the fourth and
      // sixth characters, and four characters get a colon in the middle, so '1930' becomes
      // '19:30'.
      if (strFormat.IndexOf("SJ") > -1)
      {
        strFormat = strFormat.Replace("SJ", "").Trim();

        if (strInput.Length == 8)
        {
          strInput = strInput.Substring(0, 4) + "-" + strInput.Substring(4, 2) + "-" + strInput.Substring(6);
        }

        if (strInput.Length == 4)
        {
          strInput = strInput.Substring(0, 2) + ":" + strInput.Substring(2);
        }
      }

      // A standalone PM token in the format makes every parsed hour below 12 an afternoon hour.
      Regex r = new Regex("(\\s|^)PM(\\s|$)");
      Match m;
      
      m = r.Match(strFormat);
      isPM = m.Success;
      
      if (isPM)
      {
        strFormat = strFormat.Replace("PM", "");
      }
      
      r = new Regex("(\\s|^)NOW(\\s|$)");
      m = r.Match(strFormat);
      
      // NOW in the format replaces the base date with the current local time, so the parts that
      // are not parsed default to now.
      if (m.Success)
      {
        strFormat = strFormat.Replace(" NOW", "").Replace("NOW", "");
        dtBaseDate = DateTime.Now;
      }

      r = new Regex("(\\s)+");
      // Ordinal suffixes are stripped and runs of whitespace become '/' in both input and format,
      // so '3rd May' becomes '3/May'. 'August' also loses its 'st' and becomes 'Augu', which
      // VratiRedniBrojMeseca accepts.
      strInput = strInput.Replace("st", "").Replace("th", "").Replace("rd", "").Replace("nd", "");
      strInput = r.Replace(strInput, "/");
      strFormat = r.Replace(strFormat, "/");
      
      int intH = 0;
      // An 'H+n' or 'H-n' token shifts the parsed hour by n and is cut out of the format together
      // with the character before it. Example: format 'd/M/h:mm/H+2' leaves 'd/M/h:mm' with intH =
      // 2.
      r = new Regex("H(\\/)?(\\+|\\-)(\\/)?(\\d)+");
      m = r.Match(strFormat);
      if(m.Success)
      {
        string strH = strFormat.Substring(m.Index, m.Length);
        if (m.Index > 0 && m.Index + m.Length < strFormat.Length)
        {
          strFormat = strFormat.Substring(0, m.Index - 1) + strFormat.Substring(m.Index + m.Length);
        }
        else if (m.Index > 0)
        {
          strFormat = strFormat.Substring(0, m.Index - 1);
        }
        else if (m.Index + m.Length < strFormat.Length)
        {
          strFormat = strFormat.Substring(m.Index + m.Length);
        }

        r = new Regex("(\\d)+");
        m = r.Match(strH);
        intH = Convert.ToInt32(strH.Substring(m.Index, m.Length));
        if (strH.IndexOf("-") > 0)
        {
          intH = -intH;
        }
      }

      bool isPMInput;
      // A PM marker only has to be followed by '/' or the end, so '7pm' counts. An AM marker must
      // also stand after '/' or at the start.
      r = new Regex("(\\/|^)?(Pm|PM|pm|pM)(\\/|$)");
      m = r.Match(strInput);
      isPMInput = m.Success;

      bool isAM = false;
      if (!isPMInput)
      {
        r = new Regex("(\\/|^)(Am|AM|am|aM)(\\/|$)");
        m = r.Match(strInput);
        isAM = m.Success;
      }

      // The format becomes a regex that locates the date text inside the input. 'dd' demands two
      // digits and a lone 'd' one or two. Longer tokens are replaced before shorter ones, so
      // 'yyyy' is not read as two 'yy'. Other format characters stay in the pattern as regex text.
      string strRX = "";
      if (strFormat.IndexOf("dd") >= 0)
      {
        strRX = strFormat.Replace("dd", "(\\d){2}");
      }
      else
      {
        strRX = strFormat.Replace("d", "(\\d){1,2}");
      }
   
      strRX = strRX.Replace("yyyy", "(\\d){4}")
        .Replace("yy", "(\\d){2}")        
        .Replace("MMM", "(\\w)+")
        .Replace("MM", "(\\d){2}")
        .Replace("M", "(\\d){1,2}")
        .Replace("hh", "(\\d){2}")
        .Replace("h", "(\\d){1,2}")
        .Replace("mm", "(\\d){2}")
        .Replace("m", "(\\d){1,2}")
        .Replace("ss", "(\\d){2}")
        .Replace("s", "(\\d){1,2}");

      r = new Regex(strRX);
      m = r.Match(strInput);

      if (m.Success)
      {
        strInput = strInput.Substring(m.Index, m.Length);
      }
      else
      {
        // With no match, the base date is returned unchanged, or the current time when NOW was
        // given.
        return dtBaseDate;
      }

      int intYear = dtBaseDate.Year;
      int intMonth = dtBaseDate.Month;
      int intDay = dtBaseDate.Day;
      int intHour = dtBaseDate.Hour;
      int intMinute = dtBaseDate.Minute;
      int intSecond = dtBaseDate.Second;

      int intDays = 0;


      // Walks the format token by token. Leading separators are cut from format and input by the
      // same count, then the input up to the next format separator is read as the value of the
      // token at the front. Example: format 'd/M' on input '15/3' reads day 15, skips '/', then
      // reads month 3.
      r = new Regex("M|d|(yy)|h|m|s");
      Regex rSeparator = new Regex("[^Mdyhms]");

      m = r.Match(strFormat);
      while (m.Success)
      {
        int intIdx = m.Index;          
        if(intIdx > 0)
        {
          strInput = strInput.Substring(intIdx).Trim();
          strFormat = strFormat.Substring(intIdx).Trim();
          m = r.Match(strFormat);
        }
        else
        {
          string strInptValue = strInput;
          m = rSeparator.Match(strFormat);
          if (m.Success)
          {
            string strSeparator = strFormat.Substring(m.Index, 1);
            strInput = strInput.Substring(strInput.IndexOf(strSeparator));
            strInptValue = strInptValue.Substring(0, strInptValue.IndexOf(strSeparator));
          }
          
          switch (strFormat.Substring(0, 1))
          {
            case "d":
              intDay = Convert.ToInt32(strInptValue);
              break;
            case "M":
              // Month names go through VratiRedniBrojMeseca first; -1 means the text is not a
              // name, so it is read as a number.
              intMonth = VratiRedniBrojMeseca(strInptValue);
              if (intMonth < 0)
              {
                intMonth = Convert.ToInt32(strInptValue);
              }
              break;
            case "y":
              intYear = Convert.ToInt32(strInptValue);
              // Two-digit years are placed in the 2000s, so 99 becomes 2099.
              if (intYear < 100)
              {
                intYear = intYear + 2000;
              }
              break;
            case "h":
              intHour = Convert.ToInt32(strInptValue);
              // A PM marker adds 12 to hours below 12, so 12 PM stays noon; AM turns 12 into 0.
              if (intHour < 12)
              {
                if (isPMInput || isPM)
                {
                  intHour += 12;
                  if (intHour == 24)
                  {
                    intHour = 0;
                  }
                }
                
              }
              if (isAM && intHour == 12)
              {
                intHour = 0;
              }
              break;
            case "m":
              intMinute = Convert.ToInt32(strInptValue);
              break;
            case "s":
              intSecond = Convert.ToInt32(strInptValue);
              break;
          }

          if (m.Success)
          {
            strFormat = strFormat.Substring(m.Index);
          }
          else
          {
            strFormat = "";          
            strInput = "";
          }
          m = r.Match(strFormat);
        }
      }

      // The H offset can push the hour across midnight, and the day is then moved by one after the
      // date is built. Example: hour 23 with H+2 gives hour 1 of the next day.
      intHour += intH;
      if (intHour < 0)
      {
        intHour += 24;
        intDays = -1;
      }
      if (intHour > 23)
      {
        intHour -= 24;
        intDays = 1;
      }

      // The DateTime constructor throws for out-of-range parts, such as day 31 in a 30-day month.
      dtBaseDate = new DateTime(intYear, intMonth, intDay, intHour, intMinute, intSecond);
      if (intDays != 0)
      {
        dtBaseDate = dtBaseDate.AddDays(intDays);
      }      

      return dtBaseDate;
    }

    private static int VratiRedniBrojMeseca(string strMesec)
    {
      // Matching ignores case, and any text not listed, including digits, returns -1.
      strMesec = strMesec.ToLower();

      switch (strMesec)
      {
        case "january": //eng
        case "januar":  //serb
        case "jan":
          return 1;
        case "february":
        case "februar":
        case "feb":
          return 2;
        case "march":
        case "mart":
        case "mar":
          return 3;
        case "april":
        case "apr":
          return 4;
        case "may":
        case "maj":
          return 5;
        case "juny":
        case "jun":
        case "june":
          return 6;
        case "july":
        case "jul":
          return 7;
        case "august":
        case "avgust":
        case "aug":
        case "avg":
        case "augu":
          return 8;
        case "september":
        case "septembar":
        case "sep":
          return 9;
        case "october":
        case "oktobar":
        case "oct":
        case "okt":
          return 10;
        case "november":
        case "novembar":
        case "nov":
          return 11;
        case "december":
        case "decembar":
        case "dec":
          return 12;
        default:
          return -1;
      }
    }
  }
}
