/*
 * Keeps user preferences as named child elements of a Settings root in one XML file, alongside
 * user.bin for the login password and LoginData.xml for a DataSet of site logins. Each setter
 * loads the file if present, creates the root if missing, replaces only its own element and saves,
 * so the other elements survive. Getters fall back to a fixed default (null, true or -1) when the
 * file, element or attribute is missing or reading fails. Passwords pass through Encrypt and
 * Decrypt, a TripleDES round trip carried as Base64 text, on their way to and from disk.
 */
using System;
using System.Data;
using System.Xml;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace galnonia
{
    public static class Settings
    {
        static string strDir;
        static string strFile;
        static string strKey;

        /// <summary>
        /// A static constructor runs before any member is first used, so every method sees these
        /// paths set. The UTF-8 bytes of strKey become the TripleDES key, so its byte length must
        /// stay one that TripleDES accepts (16 or 24), or Encrypt and Decrypt throw.
        /// </summary>
        static Settings()
        {
            strDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/RalvaRen";
            strFile = "settings.xml";
            strKey = "ENCRYPTION_KEY16";
        }
        #region Setting Methods
        /// <summary>
        /// Fills indices 0–24. Indices 0–3 hold window left, top, width and height, 4 the maximized
        /// flag, 5–14 the column attributes of GridWidth, and 15–24 the same names read from
        /// GridDisplayIndex. SaveSetting writes this same layout.
        /// </summary>
        static public int[] GetSetting()
        {
            // The path is rebuilt here from locals that name the same folder and settings.xml file
            // as the static fields.
            string strDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/RalvaRen";
            string strFile = strDir + "/settings.xml";

            int[] arr = new int[26];

            try
            {
                if (!File.Exists(strFile))
                    return null;

                XmlDocument doc = new XmlDocument();
                doc.Load(strFile);

                if (doc.SelectSingleNode("Settings") is XmlElement)
                {
                    XmlElement el = (XmlElement)((XmlElement)doc.SelectSingleNode("Settings")).SelectSingleNode("GridWidth");
                    if (el != null)
                    {
                        // A missing attribute makes .Value throw NullReferenceException, and
                        // non-numeric text makes Convert.ToInt32 throw. Both land in the catch,
                        // which logs and returns null.
                        arr[0] = Convert.ToInt32(el.Attributes["posLeft"].Value);
                        arr[1] = Convert.ToInt32(el.Attributes["posTop"].Value);
                        arr[2] = Convert.ToInt32(el.Attributes["Width"].Value);
                        arr[3] = Convert.ToInt32(el.Attributes["Height"].Value);
                        arr[4] = Convert.ToInt32(el.Attributes["IsMaximized"].Value);
                        arr[5] = Convert.ToInt32(el.Attributes["IsAvailable"].Value);
                        arr[6] = Convert.ToInt32(el.Attributes["EventTypeIcon"].Value);
                        arr[7] = Convert.ToInt32(el.Attributes["IsDeleted"].Value);
                        arr[8] = Convert.ToInt32(el.Attributes["EventName"].Value);
                        arr[9] = Convert.ToInt32(el.Attributes["IsFavorite"].Value);
                        arr[10] = Convert.ToInt32(el.Attributes["Starts"].Value);
                        arr[11] = Convert.ToInt32(el.Attributes["MinProfit"].Value);
                        arr[12] = Convert.ToInt32(el.Attributes["MaxProfit"].Value);
                        arr[13] = Convert.ToInt32(el.Attributes["NoOfBets"].Value);
                        arr[14] = Convert.ToInt32(el.Attributes["Path"].Value);
                    }
                    else
                        return null;

                    el = (XmlElement)((XmlElement)doc.SelectSingleNode("Settings")).SelectSingleNode("GridDisplayIndex");
                    if (el != null)
                    {
                        arr[15] = Convert.ToInt32(el.Attributes["IsAvailable"].Value);
                        arr[16] = Convert.ToInt32(el.Attributes["EventTypeIcon"].Value);
                        arr[17] = Convert.ToInt32(el.Attributes["IsDeleted"].Value);
                        arr[18] = Convert.ToInt32(el.Attributes["EventName"].Value);
                        arr[19] = Convert.ToInt32(el.Attributes["IsFavorite"].Value);
                        arr[20] = Convert.ToInt32(el.Attributes["Starts"].Value);
                        arr[21] = Convert.ToInt32(el.Attributes["MinProfit"].Value);
                        arr[22] = Convert.ToInt32(el.Attributes["MaxProfit"].Value);
                        arr[23] = Convert.ToInt32(el.Attributes["NoOfBets"].Value);
                        arr[24] = Convert.ToInt32(el.Attributes["Path"].Value);
                    }
                    else
                        return null;
                }

            }
            catch (Exception ex)
            {
                DorreVia.Log.LogError("GetSetting", ex);
                return null;
            }

            return arr;
        }
        /// <summary>
        /// data must hold at least 25 entries in GetSetting's layout. A shorter array throws inside
        /// the try, the empty catch swallows it, and nothing is written. The file argument is
        /// joined to strDir, so "settings.xml" targets the file the other methods use.
        /// </summary>
        public static void SaveSetting(string file, int[] data)
        {
            string strFile = strDir + "/" + file;
            try
            {
                if (!Directory.Exists(strDir))
                    Directory.CreateDirectory(strDir);

                XmlDocument doc = new XmlDocument();
                // A missing or unparsable file leaves doc empty, so the root check below starts a
                // fresh Settings element and whatever the damaged file held is dropped.
                try
                {
                    if (File.Exists(strFile))
                        doc.Load(strFile);
                }
                catch { }

                XmlElement root = (XmlElement)doc.SelectSingleNode("Settings");

                if (root == null)
                {
                    // An XmlDocument allows only one root, so RemoveAll clears any declaration or
                    // differently named root before the new Settings element is appended.
                    doc.RemoveAll();
                    root = doc.CreateElement("Settings");
                    doc.AppendChild(root);
                }

                //remove grid setting
                XmlElement ele = (XmlElement)root.SelectSingleNode("GridWidth");
                if (ele != null)
                    root.RemoveChild(ele);

                //append 1st setting
                ele = doc.CreateElement("GridWidth");
                //if left window maximized setting it to default value.
                if (data[4] == 1)
                {
                    //default setting for left window size and width
                    ele.SetAttribute("posLeft", "50");
                    ele.SetAttribute("posTop", "50");
                    ele.SetAttribute("Width", "1000");
                    ele.SetAttribute("Height", "600");
                }
                else
                {
                    // When data[4] is 1, the branch above stores 50, 50, 1000, 600 no matter what
                    // data[0..3] hold, so a maximized window reloads with that normal size.
                    // Otherwise the four values are written as given.
                    ele.SetAttribute("posLeft", data[0].ToString());
                    ele.SetAttribute("posTop", data[1].ToString());
                    ele.SetAttribute("Width", data[2].ToString());
                    ele.SetAttribute("Height", data[3].ToString());
                }
                // The maximized flag is stored as passed in both branches, so GetSetting returns 1
                // at index 4 together with the fixed geometry.
                ele.SetAttribute("IsMaximized", data[4].ToString());
                ele.SetAttribute("IsAvailable", data[5].ToString());
                ele.SetAttribute("EventTypeIcon", data[6].ToString());
                ele.SetAttribute("IsDeleted", data[7].ToString());
                ele.SetAttribute("EventName", data[8].ToString());
                ele.SetAttribute("IsFavorite", data[9].ToString());
                ele.SetAttribute("Starts", data[10].ToString());
                ele.SetAttribute("MinProfit", data[11].ToString());
                ele.SetAttribute("MaxProfit", data[12].ToString());
                ele.SetAttribute("NoOfBets", data[13].ToString());
                ele.SetAttribute("Path", data[14].ToString());

                // Replaced elements are appended at the end, so their order under Settings changes
                // between saves. Readers look them up by name with SelectSingleNode, so the order
                // has no effect.
                root.AppendChild(ele);

                //remove grid setting
                ele = (XmlElement)root.SelectSingleNode("GridDisplayIndex");
                if (ele != null)
                    root.RemoveChild(ele);

                //append 2nd setting
                ele = doc.CreateElement("GridDisplayIndex");
                ele.SetAttribute("IsAvailable", data[15].ToString());
                ele.SetAttribute("EventTypeIcon", data[16].ToString());
                ele.SetAttribute("IsDeleted", data[17].ToString());
                ele.SetAttribute("EventName", data[18].ToString());
                ele.SetAttribute("IsFavorite", data[19].ToString());
                ele.SetAttribute("Starts", data[20].ToString());
                ele.SetAttribute("MinProfit", data[21].ToString());
                ele.SetAttribute("MaxProfit", data[22].ToString());
                ele.SetAttribute("NoOfBets", data[23].ToString());
                ele.SetAttribute("Path", data[24].ToString());

                root.AppendChild(ele);

                doc.Save(strFile);
            }
            catch
            {

            }
        }
        /// <summary>
        /// Stores the user name and the auto-login flag in plain text in the Login element, with
        /// the flag as "True" or "False". The password goes to user.bin as Encrypt's Base64 text
        /// passed through Class.SerializeHelp.BinarySerialize. Errors are logged, and if the XML
        /// save throws, user.bin is left as it was.
        /// </summary>
        public static void SaveUserData(string uname, string upass, bool alogin)
        {
            string strFile = strDir + "/" + Settings.strFile;
            try
            {
                if (!Directory.Exists(strDir))
                    Directory.CreateDirectory(strDir);

                XmlDocument doc = new XmlDocument();
                try
                {
                    if (File.Exists(strFile))
                        doc.Load(strFile);
                }
                catch { }

                XmlElement root = (XmlElement)doc.SelectSingleNode("Settings");

                if (root == null)
                {
                    doc.RemoveAll();
                    root = doc.CreateElement("Settings");
                    doc.AppendChild(root);
                }

                //remove login setting
                XmlElement ele = (XmlElement)root.SelectSingleNode("Login");
                if (ele != null)
                    root.RemoveChild(ele);

                //append 1st setting
                ele = doc.CreateElement("Login");

                ele.SetAttribute("UserName", uname);
                ele.SetAttribute("IsAutoLogin", alogin.ToString());

                root.AppendChild(ele);

                doc.Save(strFile);

                string strBinFie = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/RalvaRen/user.bin";
                upass = Encrypt(upass);
                byte[] b = Class.SerializeHelp.BinarySerialize(upass, false);
                // FileMode.Create truncates any existing user.bin, so only the latest password is
                // kept. GetUsersData reverses both steps in the opposite order.
                FileStream fs = new FileStream(strBinFie, FileMode.Create);
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write(b);
                bw.Close();
                bw.Dispose();
                fs.Dispose();
            }
            catch (Exception ex)
            {
                DorreVia.Log.LogError("SaveUserData", ex);
            }
        }
        /// <summary>
        /// Follows the same load, replace and save steps as SaveSetting for the AutoRun element.
        /// bool.ToString writes "True" or "False", which Convert.ToBoolean in GetAutoRun reads
        /// back. Failures are swallowed.
        /// </summary>
        public static void SetAutoRun(bool IsAutoRun)
        {
            try
            {
                string strFile = strDir + "/" + Settings.strFile;
                if (!Directory.Exists(strDir))
                    Directory.CreateDirectory(strDir);

                XmlDocument doc = new XmlDocument();
                try
                {
                    if (File.Exists(strFile))
                        doc.Load(strFile);
                }
                catch { }

                XmlElement root = (XmlElement)doc.SelectSingleNode("Settings");

                if (root == null)
                {
                    doc.RemoveAll();
                    root = doc.CreateElement("Settings");
                    doc.AppendChild(root);
                }

                //remove auto run setting
                XmlElement ele = (XmlElement)root.SelectSingleNode("AutoRun");
                if (ele != null)
                    root.RemoveChild(ele);

                //append 1st setting
                ele = doc.CreateElement("AutoRun");

                ele.SetAttribute("IsAutoRun", IsAutoRun.ToString());

                root.AppendChild(ele);

                doc.Save(strFile);
            }
            catch { }
        }
        /// <summary>
        /// true is returned when the file, root, element or attribute is missing and on any load or
        /// parse failure. A stored text such as "yes" fails Convert.ToBoolean, so it also yields
        /// true.
        /// </summary>
        public static bool GetAutoRun()
        {
            string strFile = strDir + "/" + Settings.strFile;
            bool bAutoRun = true;

            if (!File.Exists(strFile))
                return true; //return default value when file is not found.

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(strFile);

                XmlElement root = (XmlElement)doc.SelectSingleNode("Settings");
                if (root != null)
                {
                    XmlElement ele = (XmlElement)root.SelectSingleNode("AutoRun");
                    if ((ele != null) && (ele.Attributes["IsAutoRun"] != null))
                    {
                        bAutoRun = Convert.ToBoolean(ele.Attributes["IsAutoRun"].Value);
                    }
                }
            }
            catch
            {
                return true;//return default value incase of exception
            }

            return bAutoRun;
        }
        /// <summary>
        /// Returns the interval in milliseconds exactly as SetRefreshTime stored it, not in
        /// minutes. -1 stands for a missing file, root, element or attribute, and for a value that
        /// fails to parse.
        /// </summary>
        public static int GetRefreshTime()
        {
            string strFile = strDir + "/" + Settings.strFile;

            if (!File.Exists(strFile))
                return -1;

            int intRefreshTime = -1;
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(strFile);

                XmlElement root = (XmlElement)doc.SelectSingleNode("Settings");
                if (root != null)
                {
                    XmlElement ele = (XmlElement)root.SelectSingleNode("Refresh");
                    if ((ele != null) && (ele.Attributes["RefreshDataInterval"] != null))
                    {
                        intRefreshTime = Convert.ToInt32(ele.Attributes["RefreshDataInterval"].Value);
                    }
                }
            }
            catch
            {
            }

            return intRefreshTime;
        }
        public static void SetRefreshTime(string strRefreshTime)
        {
            try
            {
                string strFile = strDir + "/" + Settings.strFile;
                if (!Directory.Exists(strDir))
                    Directory.CreateDirectory(strDir);

                XmlDocument doc = new XmlDocument();
                // Minutes become milliseconds: "5" gives 300000, and null gives 0. Non-numeric
                // text throws here, before the file is touched, so nothing is saved. Above 35791
                // minutes the product exceeds the int range and wraps in the default unchecked
                // context.
                int intRefreshTime = Convert.ToInt32(strRefreshTime) * 60000;
                try
                {
                    if (File.Exists(strFile))
                        doc.Load(strFile);
                }
                catch { }

                XmlElement root = (XmlElement)doc.SelectSingleNode("Settings");

                if (root == null)
                {
                    doc.RemoveAll();
                    root = doc.CreateElement("Settings");
                    doc.AppendChild(root);
                }

                //remove refresh setting
                XmlElement ele = (XmlElement)root.SelectSingleNode("Refresh");
                if (ele != null)
                    root.RemoveChild(ele);

                //append 1st setting
                ele = doc.CreateElement("Refresh");

                ele.SetAttribute("RefreshDataInterval", intRefreshTime.ToString());

                root.AppendChild(ele);

                doc.Save(strFile);
            }
            catch { }
        }
        /// <summary>
        /// Removes only the Login element and saves. user.bin is left on disk; ClearPassword
        /// deletes it. Errors are swallowed.
        /// </summary>
        public static void ClearLoginData()
        {
            string strFile = strDir + "/" + Settings.strFile;
            XmlDocument doc = new XmlDocument();
            try
            {
                if (File.Exists(strFile))
                    doc.Load(strFile);

                XmlElement root = (XmlElement)doc.SelectSingleNode("Settings");
                if (root != null)
                {
                    XmlElement ele = (XmlElement)root.SelectSingleNode("Login");
                    if (ele != null)
                    {
                        root.RemoveChild(ele);
                    }
                }

                doc.Save(strFile);
            }
            catch { }
        }
        /// <summary>
        /// Deletes only the stored password file. The Login element in settings.xml stays, and a
        /// failure is logged.
        /// </summary>
        public static void ClearPassword()
        {
            try
            {
                string strBinFie = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/RalvaRen/user.bin";

                if (File.Exists(strBinFie))
                    File.Delete(strBinFie);
            }
            catch (Exception ex)
            {
                DorreVia.Log.LogError("ClearPassword", ex);
            }
        }
        /// <summary>
        /// Returns null unless the Login element has a non-empty UserName and a non-empty
        /// IsAutoLogin. Otherwise it returns name, flag text and password, in that order. The
        /// password slot is null when user.bin is missing or empty. Any failure, including a
        /// Decrypt error, is logged and yields null.
        /// </summary>
        public static string[] GetUsersData()
        {
            string strFile = strDir + "/" + Settings.strFile;

            if (!File.Exists(strFile))
                return null;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(strFile);

                string strIsAutoLogin = "";
                string strUserName = "";

                if (doc.SelectSingleNode("Settings") is XmlElement)
                {
                    XmlElement el = (XmlElement)((XmlElement)doc.SelectSingleNode("Settings")).SelectSingleNode("Login");
                    if (el != null)
                    {
                        if (el.Attributes["UserName"] != null)
                            strUserName = el.Attributes["UserName"].Value;

                        if (el.Attributes["IsAutoLogin"] != null)
                            strIsAutoLogin = el.Attributes["IsAutoLogin"].Value;
                    }
                }

                string strUserPassword = null;

                if (strUserName.Length > 0 && strIsAutoLogin.Length > 0)
                {
                    string strBinFie = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/RalvaRen/user.bin";

                    if (!File.Exists(strBinFie))
                        return new string[] { strUserName, strIsAutoLogin, null };

                    // The reader and stream are disposed only on the normal path below.
                    FileStream fs = new FileStream(strBinFie, FileMode.Open);
                    BinaryReader r = new BinaryReader(fs);
                    if (fs.Length > 0)
                    {
                        // The whole file is read into one buffer sized to its length.
                        // BinaryDeserialize then Decrypt undo SaveUserData's Encrypt then
                        // BinarySerialize.
                        byte[] b = new byte[fs.Length];
                        r.Read(b, 0, b.Length);
                        strUserPassword = (string)Class.SerializeHelp.BinaryDeserialize(b, false);
                        strUserPassword = Decrypt(strUserPassword);
                    }

                    r.Dispose();
                    fs.Dispose();
                    return (new string[] { strUserName, strIsAutoLogin, strUserPassword });
                }

                return null;
            }
            catch (Exception ex)
            {
                DorreVia.Log.LogError("GetUsersData", ex);
                return null;
            }
        }
        /// <summary>
        /// Deletes settings.xml and user.bin but leaves LoginData.xml. One try covers both deletes,
        /// so if the first throws, the second is skipped and the error is swallowed.
        /// </summary>
        public static void ClearAll()
        {
            string strFile = strDir + "/" + Settings.strFile;
            try
            {
                if (File.Exists(strFile))
                    File.Delete(strFile);

                string strBinFie = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/RalvaRen/user.bin";
                if (File.Exists(strBinFie))
                    File.Delete(strBinFie);
            }
            catch { }
        }

        /// <summary>
        /// Takes the UTF-8 bytes, encrypts them with TripleDES in ECB mode, which uses no IV, pads
        /// with PKCS7 to 8-byte blocks, and returns Base64. For example, "abcde" is 5 bytes, pads
        /// to 8 and becomes 12 Base64 characters. An 8-byte input gets a full padding block, making
        /// 16 bytes and 24 characters. In ECB, equal inputs always give equal output.
        /// </summary>
        private static string Encrypt(string input)
        {
            byte[] clearBytes = Encoding.UTF8.GetBytes(input);
            TripleDESCryptoServiceProvider cryptoService = new TripleDESCryptoServiceProvider();
            ICryptoTransform Encryptor;
            byte[] Results;
            cryptoService.Key = Encoding.UTF8.GetBytes(strKey);

            cryptoService.Mode = CipherMode.ECB;
            cryptoService.Padding = PaddingMode.PKCS7;
            Encryptor = cryptoService.CreateEncryptor();
            Results = Encryptor.TransformFinalBlock(clearBytes, 0, clearBytes.Length);

            cryptoService.Clear();
            return (Convert.ToBase64String(Results, 0, Results.Length));
        }

        /// <summary>
        /// Reverses Encrypt with the same key, mode and padding. Text that is not Base64 throws
        /// FormatException, and a failed TransformFinalBlock throws too. Neither is caught here, so
        /// both reach the caller.
        /// </summary>
        private static string Decrypt(string input)
        {
            byte[] cipherBytes = Convert.FromBase64String(input);
            TripleDESCryptoServiceProvider cryptoService = new TripleDESCryptoServiceProvider();
            ICryptoTransform Decryptor;
            byte[] plainBytes;
            cryptoService.Key = Encoding.UTF8.GetBytes(strKey);

            cryptoService.Mode = CipherMode.ECB;
            cryptoService.Padding = PaddingMode.PKCS7;
            Decryptor = cryptoService.CreateDecryptor();

            plainBytes = Decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
            cryptoService.Clear();

            return Encoding.UTF8.GetString(plainBytes);
        }

        /// <summary>
        /// Both message methods return fixed text and read no setting.
        /// </summary>
        public static string UnsubscribedMessage()
        {
            return "Arbs over 1% are available to subscribed users only.If you want to access those arbs, click on the link below.";
        }

        public static string SubscribedMessage()
        {
            return "Thank you for subscribing and becoming a full member.We are convinced that you will multiply your investment if you use our service.Application help can be found on the link below.";
        }
        #endregion

        #region Login DataSet (BrowserSite Data)

        /// <summary>
        /// Uses LoginData.xml, a file separate from settings.xml. When the file is absent, the
        /// result is an empty DataSet whose tables come from the LoginDataXSD resource, read as
        /// ASCII bytes. Otherwise the schema and rows come from the file, and the Password column
        /// of the first table is decrypted in place.
        /// </summary>
        static internal DataSet GetLoginData()
        {
            string strFile = strDir + "/LoginData.xml";
            DataSet ds = new DataSet();

            if (!File.Exists(strFile))
            {
                byte[] arr = Encoding.ASCII.GetBytes(Properties.Resources.LoginDataXSD);
                MemoryStream ms = new MemoryStream(arr);
                ds.ReadXmlSchema(ms);
                return ds;
            }

            // A Decrypt failure in the loop below is not caught here and reaches the caller.
            ds.ReadXml(strFile, XmlReadMode.ReadSchema);

            //decrypt password after reading it from xml
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                dr["Password"] = Decrypt(dr["Password"].ToString());
            }

            // Accepting the changes makes the decrypted passwords count as original values rather
            // than pending edits.
            ds.AcceptChanges();
            return ds;
        }

        /// <summary>
        /// Encrypts in place in the caller's DataSet, so afterwards its rows hold Base64
        /// ciphertext, and a second call without reloading would encrypt them again. AcceptChanges
        /// then marks the rows unchanged before WriteXml writes schema and data. Unlike the
        /// setters, this method does not create strDir.
        /// </summary>
        static internal void SaveLoginData(DataSet ds)
        {
            string strFile = strDir + "/LoginData.xml";
            //encrypt password before writing it to xml
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                dr["Password"] = Encrypt(dr["Password"].ToString());
            }

            ds.AcceptChanges();
            ds.WriteXml(strFile, XmlWriteMode.WriteSchema);
        }

        #endregion

        #region AutoUpdate Setting

        /// <summary>
        /// Same steps as SetAutoRun, except the load is not wrapped in its own try. A file that
        /// fails to parse sends control to the outer catch and nothing is saved, instead of the
        /// file being rebuilt with a fresh root.
        /// </summary>
        public static void SetAutoUpdate(bool IsAutoUpdate)
        {
            try
            {
                string strFile = strDir + "/" + Settings.strFile;
                if (!Directory.Exists(strDir))
                    Directory.CreateDirectory(strDir);

                XmlDocument doc = new XmlDocument();
                if (File.Exists(strFile))
                    doc.Load(strFile);


                XmlElement root = (XmlElement)doc.SelectSingleNode("Settings");

                if (root == null)
                {
                    doc.RemoveAll();
                    root = doc.CreateElement("Settings");
                    doc.AppendChild(root);
                }

                //remove auto update setting
                XmlElement ele = (XmlElement)root.SelectSingleNode("AutoUpdate");
                if (ele != null)
                    root.RemoveChild(ele);

                //append 1st setting
                ele = doc.CreateElement("AutoUpdate");

                ele.SetAttribute("IsAutoUpdate", IsAutoUpdate.ToString());

                root.AppendChild(ele);

                doc.Save(strFile);
            }
            catch { }
        }

        /// <summary>
        /// Mirrors GetAutoRun for the AutoUpdate element, with true as the default in every missing
        /// or failing case.
        /// </summary>
        public static bool GetAutoUpdate()
        {
            string strFile = strDir + "/" + Settings.strFile;
            bool bAutoUpdate = true;
            if (!File.Exists(strFile))
                return true; //return default value when file is not found.

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(strFile);

                XmlElement root = (XmlElement)doc.SelectSingleNode("Settings");
                if (root != null)
                {
                    XmlElement ele = (XmlElement)root.SelectSingleNode("AutoUpdate");
                    if ((ele != null) && (ele.Attributes["IsAutoUpdate"] != null))
                    {
                        bAutoUpdate = Convert.ToBoolean(ele.Attributes["IsAutoUpdate"].Value);
                    }
                }
            }
            catch
            {
                return true;//return default value incase of exception
            }

            return bAutoUpdate;
        }
        #endregion
    }
}
