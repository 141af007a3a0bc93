/*
 * Drives a page in a WinForms HtmlWindow: writing text into elements, clicking them, invoking
 * scripts, navigating, and reading odds and site names from element markup. Elements are found by
 * id, or as the first element of a tag whose OuterHtml contains a pattern and stays under a length
 * limit. Read text is parsed by GetDataFromHtml, which applies one step's DataTable rows in Id
 * order. Each row locates its pattern in the remaining text and captures or formats what precedes
 * it. Odds lookups return -9999 when no odds text is found, -1 within 1% of the current odds and
 * -2 when the site check fails.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Text.RegularExpressions;
using System.Collections;


namespace galnonia
{
    internal static class Commands
    {

        internal static void AddControlAttributeValue(string strValue, string strControlName, HtmlWindow win)
        {
            // Writes InnerText of the element with the given id; a null window or a missing
            // element leaves the page untouched.
            if (win != null)
            {
                HtmlElement objControl = win.Document.GetElementById(strControlName);
                if (objControl != null)
                {
                    try
                    {
                        // Focus errors are swallowed so the text is still written.
                        objControl.Focus();
                    }
                    catch { }
                    objControl.InnerText = strValue;
                    
                }
            }
        }
        internal static void FindControlAndWriteText(string strControl, string strPattern, HtmlWindow win, string strValue)
        {
            // Single-pattern lookup with a 1500-character limit; when no element is found, nothing
            // is written.
            HtmlElement objControl = GetHtmlElement(strControl, strPattern, "", win,1500);
            if (objControl != null) 
            {
                objControl.InnerText = strValue;                    
            }
        } 

        internal static void ClickOnControl(string strControlName, string strMember, HtmlWindow win)
        {
            HtmlElement objControl = win.Document.GetElementById(strControlName);
            if (objControl != null)
            {
                // An empty member name defaults to a click.
                if (strMember.Length == 0)
                {
                    objControl.InvokeMember("click");
                }
                else
                {
                    objControl.InvokeMember(strMember);
                }
            }
        }

        internal static double FindControl(string strControl, string strPattern, string strControlAttribute,
                                           string strBetFromSite, string strBetSiteControl, string strBetSiteControlPom, 
                                           string strBetSiteAttribute, HtmlWindow win, DataTable dt, double dblCurrentOdds,
                                            string strFindControl, int IdStep)
        {
            // Stays -9999 when the pattern element is missing.
            double   dblOdds = -9999;
            HtmlElement objParentControl = GetHtmlElement(strControl, strPattern,strFindControl, win,1500);
            bool booOK = true;
            if (objParentControl != null) 
            {
                string strText=GetTextFromHtmlElement(objParentControl, strControlAttribute);
                dblOdds = CheckOdds(dt, strText, dblCurrentOdds , IdStep);
                // The site check runs only when a site control is given and found; if that element
                // is not found, booOK stays true and the odds are returned.
                if (strBetSiteControl.Length > 0)
                {
                    objParentControl = GetHtmlElement(strBetSiteControl, strBetSiteControlPom, "", win,1500);
                    if (objParentControl != null) 
                    {
                        strText = GetTextFromHtmlElement(objParentControl, strBetSiteAttribute);
                        booOK = CheckBetSite(dt, strText, strBetFromSite, IdStep);
                    }
                }
            }
            if (booOK) return dblOdds;
            // A site mismatch overrides any odds result, including -1.
            return -2;
           
        }
        private static string  GetTextFromHtmlElement(HtmlElement elem, string strControlAttribute)
        {
            string strText = "";
            // Only these four exact upper-case names read anything; any other value yields empty
            // text.
            switch (strControlAttribute)
            {
                case "INNERHTML":
                    strText = elem.InnerHtml;
                    break;
                case "INNERTEXT":
                    strText = elem.InnerText;
                    break;
                case "OUTERHTML":
                    strText = elem.OuterHtml;
                    break;
                case "OUTERTEXT":
                    strText = elem.OuterText;
                    break;
            }
            return strText;
        }
        private static HtmlElement GetHtmlElement(string strControl, string strPattern, string strFindControl , HtmlWindow win, int maxLength)
        {
            HtmlElement foundControl = null;
            // An empty pattern means strControl is an element id; otherwise it is a tag name.
            if (strPattern.Length == 0)
            {
                foundControl = win.Document.GetElementById(strControl);
            }
            else
            {
                HtmlElementCollection controlCollection = win.Document.GetElementsByTagName(strControl);
                foreach (HtmlElement trElem in controlCollection)
                {
                    // The length limit skips elements whose markup is too long, such as containers
                    // that also hold the pattern, so the first small enough match is taken. When
                    // strFindControl is given, the element must contain both strings.
                    if  ( (trElem.OuterHtml.IndexOf(strPattern)>-1) && (trElem.OuterHtml.Length<maxLength))
                    {
                        if (strFindControl.Length > 0)
                        {
                            if ((trElem.OuterHtml.IndexOf(strFindControl)>-1) && (trElem.OuterHtml.Length < maxLength))
                            {
                                foundControl = trElem;
                                break;
                            }
                        }
                        else
                        {
                            foundControl = trElem;
                            break;
                        }
                    }
                }
            }
            return foundControl;
        }

        internal static double FindControlBF(string strControl, string strPattern, string strControlAttribute,
                                             HtmlWindow win, DataTable dt, double dblCurrentOdds, int IdStep)
        {
            double dblOdds = -9999;
            HtmlElement objParentControl = null;
            if (strPattern.Length == 0)
            {
                objParentControl = win.Document.GetElementById(strControl);
            }
            else
            {
                HtmlElementCollection controlCollection = win.Document.GetElementsByTagName(strControl);
                foreach (HtmlElement trElem in controlCollection)
                {
                    // Unlike GetHtmlElement, this keeps the latest match under 1300 characters and
                    // stops early at the first one whose Id contains "EBR_0".
                    if  ( (trElem.OuterHtml.IndexOf(strPattern)>-1) && (trElem.OuterHtml.Length<1300))
                    {
                        objParentControl = trElem;
                        if (objParentControl.Id.IndexOf("EBR_0")>-1)
                        {
                            break;
                        }
                    }
                }
            }
            if (objParentControl != null)
            {
                // The odds are read from the element whose id swaps "EBR" for "EBP"; for example,
                // "EBR_0_3" becomes "EBP_0_3".
                string strControlName = objParentControl.Id.Replace("EBR", "EBP");
                objParentControl = win.Document.GetElementById(strControlName);
                if (objParentControl != null)
                {
                    string strText = "";
                    switch (strControlAttribute)
                    {
                        case "INNERHTML":
                            strText = objParentControl.InnerHtml;
                            break;
                        case "INNERTEXT":
                            strText = objParentControl.InnerText;
                            break;
                        case "OUTERHTML":
                            strText = objParentControl.OuterHtml;
                            break;
                        case "OUTERTEXT":
                            strText = objParentControl.OuterText;
                            break;
                    }
                    dblOdds = CheckOdds(dt, strText, dblCurrentOdds , IdStep);
                }
            }
            return dblOdds;
        }
        internal static void FindControlAndClick(string strControl, string strPattern, HtmlWindow win, string strFindControl)
        {
            HtmlElement objControl = GetHtmlElement(strControl, strPattern,strFindControl, win,1500);
            if (objControl != null)
            {
                objControl.InvokeMember("click");
            }
        }

        // use with care as this function finds first control that corresponds patern and clicks on it
        internal static void FindSpecificControlAndClick(string strControl, string strPattern, HtmlWindow win, string strFindControl)
        {
            // The 100-character limit restricts matches to very small elements.
            HtmlElement objControl = GetHtmlElement(strControl, strPattern,strFindControl, win,100);
            if (objControl != null)
            {
                objControl.InvokeMember("click");
            }
        }

        internal static void FindAllControlsAndClick(string strControl, string strPattern, HtmlWindow win)
        {
            HtmlElementCollection controlCollection = win.Document.GetElementsByTagName(strControl);
            foreach (HtmlElement trElem in controlCollection)
            {
                // There is no length limit here, so every matching element of the tag, large
                // containers included, is clicked.
                if  ( trElem.OuterHtml.IndexOf(strPattern)>-1)
                    trElem.InvokeMember("click");
            }
        }

        private static double CheckOdds(DataTable dt, string strText, double dblCurrentOdds , int IdStep)
        {
            double dblOdds = -9999;
            // Type 0 selects the odds rows, those with Id below 200.
            string strBet = GetDataFromHtml(dt, 0, ref strText, IdStep);
            if (strBet.Length > 0)
            {
                dblOdds = Converter.ConvertToQuote(strBet);
            }
            // Odds of 2.00 give the open range 1.98 to 2.02, so current odds of 2.01 return -1 and
            // 2.05 return 2.00.
            if (dblOdds > 0)
            {
                // found odds within 1% of the current odds return -1
                if ((( dblOdds * 1.01) > dblCurrentOdds) && (dblCurrentOdds > (dblOdds * .99)))
                {
                    return -1;
                }
            }
            return dblOdds;
        }        
        private static bool CheckBetSite(DataTable dt, string strText, string strBetFromSite , int IdStep)
        {            
            // Type 1 selects the site rows, with Id 200 and up; the comparison is exact and
            // case-sensitive.
            string strSite = GetDataFromHtml(dt, 1, ref strText, IdStep);
            if (strSite == strBetFromSite)
            {  
                return true;
            }
            return false;
        }
        private static string GetDataFromHtml(DataTable dt, int intType,ref string strText , int IdStep)
        {
            string strData = "";                 
            DataView dv = null;
            dv = new DataView(dt);
            string strFilter="";
            if (intType == 0)
            {
                strFilter = "Id < 200 and IdSubStep=" + IdStep.ToString();
            }
            else
            {
                strFilter = "Id >= 200 and IdSubStep=" + IdStep.ToString();
            }

            dv.RowFilter = strFilter ;
            // Rows are applied in ascending Id, and each searches only the text left by the
            // previous one.
            dv.Sort = "Id asc";
            // Holds the values captured by "@name" rows during this call, for later format strings
            // to read back.
            Hashtable ht = new Hashtable();
            Regex regex;
            Match objMatch;
            string[] arrPattern;
            int idx;
            foreach (DataRowView dr in dv)
            {
                if ((bool)dr["IsRegex"])
                {
                    regex =new Regex((string)dr["Pattern"]);
                    objMatch = regex.Match(strText);
                    if (objMatch.Success)
                    {
                        strData = GetData(dr, ref strText, objMatch.Index, ref ht);
                    }
                    else
                    {
                        // The first row whose pattern is not found ends the walk, leaving strData
                        // from the last row that ran.
                        break;
                    }
                }
                else
                {

                    arrPattern = null;
                    if (dr["Pattern"].ToString().IndexOf("|")>-1)
                    {
                        // Alternatives are tried in listed order, and the first one present
                        // anywhere wins rather than the earliest position: "a|b" uses "a" at index
                        // 50 even when "b" sits at 10.
                        arrPattern = dr["Pattern"].ToString().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);                        
                    }
                    else
                    {
                        arrPattern = new string [1]; arrPattern[0]= dr["Pattern"].ToString();
                    }
                    idx=-1;
                    
                    foreach (string strPattern in arrPattern)
                    {
                      idx=strText.IndexOf(strPattern);
                      if (idx>-1) break; 
                    }
                    if (idx > -1)
                    {
                        // strData takes the return of every processed row, so a later
                        // tag-capturing row resets it to empty.
                        strData = GetData(dr, ref strText, idx, ref ht);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return strData;
        }

        private static string GetData(DataRowView dr, ref string strText, int Idx, ref Hashtable ht)
        {
            string strData="";
            // Result rows either take the text before the match or, with a format string, fill its
            // {@tag} placeholders from captured tags.
            if ((dr["Value"].ToString() == "ODDS") || (dr["Value"].ToString() == "BET"))
            {
                if (dr["FormatString"].ToString().Length == 0)
                {
                    strData = strText.Substring(0, Idx);                    
                }
                else
                {
                    string strFormat = dr["FormatString"].ToString();
                    int intIdx = strFormat.IndexOf("{@");
                    if (intIdx > -1)
                    {
                        // For "{@a}.{@b}" with a="2" and b="50": there is no prefix, so "2" is
                        // added, strFormat becomes ".{@b}", then "." and "50" are added, giving
                        // "2.50". Tags not captured are dropped, and a format string without "{@"
                        // yields empty text.
                        while (intIdx > -1)
                        {
                            if (intIdx > 0)
                            {
                                strData = strData + strFormat.Substring(0, intIdx);
                            }
                            strFormat = strFormat.Substring(intIdx + 2);
                            string strTag = strFormat.Substring(0, strFormat.IndexOf("}"));
                            if (ht.Contains(strTag))
                            {
                                strData = strData + ht[strTag].ToString();
                            }
                            strFormat = strFormat.Substring(strFormat.IndexOf("}") + 1);
                            intIdx = strFormat.IndexOf("{@");
                        }
                        strData = strData.Trim() + strFormat.Trim();
                    }
                }
            }
            else if (dr["Value"].ToString().Trim().IndexOf("@") == 0)
            {
                // Stores or overwrites the text before the match under the name after "@".
                string strTag = dr["Value"].ToString().Substring(dr["Value"].ToString().IndexOf("@")+1);                
                if (!ht.Contains(strTag))
                {
                    ht.Add(strTag, strText.Substring(0, Idx));
                }
                else
                {
                    ht[strTag] = strText.Substring(0, Idx); 
                }
            }
            // Cuts the text at the match start but keeps the match itself, so the next row
            // searches from the matched pattern; a row repeating the same pattern would match at
            // index 0 and capture empty text.
            strText = strText.Substring(Idx);
            return strData;
        }

        internal static void Navigate(HtmlWindow win, string strLink)
        {
            win.Navigate(strLink);
        }
        internal static void InvokeScript(string strControlName, object[] oSParameters, HtmlWindow win)
        {
            // strControlName is used as the name of the script to run in the document.
            win.Document.InvokeScript(strControlName, oSParameters);
        }
    }
}
