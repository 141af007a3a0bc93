// Stand-in for the server's auto-login steps (the WCF operation GetAutoLoginSteps): the steps the
// browser tab runs on a bookmaker's pages, read from the editable data file autologin.xml.
using System.Data;

namespace Server
{
    public static class AutoLoginSteps
    {
        /// <summary>
        /// The five tables of the data file with only the rows of IdSite; Steps keyed by Id. A site
        /// without steps gets an empty DataSet (no tables).
        /// </summary>
        public static DataSet GetAutoLoginSteps(string xmlFile, int IdSite)
        {
            DataSet dsAll = new DataSet();
            dsAll.ReadXml(xmlFile, XmlReadMode.ReadSchema);
            DataSet ds = dsAll.Clone();
            foreach (DataTable dt in dsAll.Tables)
            {
                foreach (DataRow dr in dt.Select("IdSite=" + IdSite))
                {
                    ds.Tables[dt.TableName].ImportRow(dr);
                }
            }
            if (ds.Tables["Steps"].Rows.Count == 0)
            {
                return new DataSet();
            }
            ds.Tables["Steps"].PrimaryKey = new DataColumn[] { ds.Tables["Steps"].Columns["Id"] };
            ds.AcceptChanges();
            return ds;
        }
    }
}
