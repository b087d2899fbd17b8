/*
 * Runs SQL Server statements through ADO.NET and reads or writes entries in an XML configuration
 * file. The nested Function class keeps its connection, command, adapter, reader and results in
 * instance fields. Each query method first calls Connect, which builds a new SqlConnection from
 * the ConnectionStringMaster entry of the application configuration, then runs its statement and
 * closes the connection. Callers finish with closeconnection. Other methods only build SQL text,
 * and GetColumn and GetTableName pick the dialect from the DatabaseType entry that GetXML reads
 * from the file at url.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Xml;

namespace ALPHA
{
    #region " Class + FcSql "

    public class FcSql
    {

        SqlConnection oleconn;

        string v;

        public FcSql(string v, SqlConnection oleconn)
        {
            this.v = v;
            this.oleconn = oleconn;
        }

        /// <summary>
        /// Every query method replaces oleconn and olecomm, so one instance runs one statement at a
        /// time and later calls overwrite what earlier ones left in these fields.
        /// </summary>
        public class Function : IDisposable
        {
            SqlConnection oleconn;

            SqlCommand olecomm;

            SqlDataAdapter oleda;

            SqlDataReader oledr;

            DataSet ds;

            DataTable dt;

            void IDisposable.Dispose()
            {
                
            }

            /// <summary>
            /// The body is empty, so a using block around Function releases nothing, and callers
            /// call closeconnection explicitly before leaving it.
            /// </summary>
            public void Dispose()
            {
                
            }

            /// <summary>
            /// loadConfigDocument and GetXML load from this path, and WriteSetting saves back to
            /// it. The database connection string does not come from here but from the application
            /// configuration.
            /// </summary>
            public static string url = "C://CCRMs/Web.config";           

            /// <summary>
            /// Requires that a query method ran first, because it disposes oleconn and olecomm as
            /// that call left them.
            /// </summary>
            public void closeconnection()
            {
                oleconn.Close();
                oleconn.Dispose();
                olecomm.Dispose();
            }

            /// <summary>
            /// Same as Connect, but also returns the connection string it used.
            /// </summary>
            public string EvolutionConnect()
            {
                string mReturn = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionStringMaster"].ConnectionString;

                oleconn = new SqlConnection(mReturn);
                return mReturn;
            }

            public void Connect()
            {
                string mReturn = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionStringMaster"].ConnectionString;

                oleconn = new SqlConnection(mReturn);
            }
            /// <summary>
            /// Returns an empty string on success and the SqlException message on failure, which is
            /// why callers test the result's length. Other exception types propagate.
            /// </summary>
            public string ExecSQLStatement(string sqlString, params SqlParameter[] parameters)
            {
                string msg = string.Empty;
                Connect();
                try
                {
                    olecomm = new SqlCommand(sqlString.ToString(), oleconn);
                    // A SqlParameter can sit in only one parameter collection, so parameters
                    // passed here cannot be reused for a second command.
                    olecomm.Parameters.AddRange(parameters);
                    oleconn.Open();
                    olecomm.ExecuteNonQuery();
                }
                catch (SqlException ex)
                {
                    msg = ex.Message;
                }
                oleconn.Close();
                olecomm.Dispose();
                return msg;
            }

            public DataSet SQL_DataSet(string sqlString, params SqlParameter[] parameters)
            {
                
                Connect();
                
                try
                {
                    olecomm = new SqlCommand(sqlString.ToString(), oleconn);
                    olecomm.Parameters.AddRange(parameters);
                    oleda = new SqlDataAdapter(olecomm);
                    ds = new DataSet();
                    try
                    {   
                        // Fill opens a closed connection itself and closes it again, so no Open
                        // call is needed. Errors propagate to the caller.
                        oleda.Fill(ds);
                    }
                    catch
                    {
                        throw;
                    }
                }
                catch (SqlException ex)
                {
                    throw;
                }

                oleconn.Close();
                olecomm.Dispose();
                oleda.Dispose();
                
                return ds;
            }

            public DataTable SQL_DataTable(string sqlString, params SqlParameter[] parameters)
            {
                Connect();
                
                // On an empty string no query runs, and the method returns the dt field as an
                // earlier SQL_DataTable or SQL_DataReader call left it, or null if none ran.
                if (sqlString.Length > 0)
                {
                    try
                    {
                        olecomm = new SqlCommand(sqlString.ToString(), oleconn);
                        olecomm.Parameters.AddRange(parameters);
                        oleda = new SqlDataAdapter(olecomm);
                        dt = new DataTable();
                        oleda.Fill(dt);
                    }
                    catch (SqlException ex)
                    {
                        throw;
                    }
                    oleconn.Close();
                    olecomm.Dispose();
                    oleda.Dispose();
                }

                return dt;
            }

            public DataTable SQL_DataReader(string sqlString, params SqlParameter[] parameters)
            {
                Connect();
                try
                {   
                    dt = new DataTable();

                    // Compares the ConnectionState name. Connect has just made a new connection,
                    // so it opens here, because ExecuteReader needs an open connection.
                    if (oleconn.State.ToString().ToLower() == "closed"){
                        oleconn.Open();
                    }

                    olecomm = new SqlCommand(sqlString.ToString(), oleconn);
                    olecomm.Parameters.AddRange(parameters);
                    oledr = olecomm.ExecuteReader();
                    // With no rows the returned table is empty and has no columns.
                    if (oledr.HasRows) {
                        dt.Load(oledr);
                    }
                }
                catch (SqlException ex)
                {
                    oleconn.Close();
                    throw;
                }
                oleconn.Close();

                return dt;
            }

            public Byte[] SQL_ExecuteScalar(string sqlString)
            {
                Byte[] mReturn = null;
                Connect();
                try
                {
                    dt = new DataTable();
                    olecomm = new SqlCommand(sqlString.ToString(), oleconn);
                    oleconn.Open();
                    // Returns the first column of the first row. The as cast gives null when that
                    // value is DBNull, missing or not a byte array.
                    mReturn = olecomm.ExecuteScalar() as Byte[];
                }
                catch (SqlException ex)
                {
                    oleconn.Close();
                    throw;
                }

                oleconn.Close();
                olecomm.Dispose();
                return mReturn;
            }

            /// <summary>
            /// Builds, without running, a query that returns one row, so its columns show the
            /// table's layout. For example, with SqlServer, db1 and Line it gives "use db1; select
            /// top 1 * from db1.dbo.Line ". Any other DatabaseType value yields an empty string.
            /// </summary>
            public string GetColumn(string databasename,string tableName) {
                string result = string.Empty;
                switch (GetXML("DatabaseType"))
                {
                    case "MySql":
                        result = string.Format("use {0}; select top 1 * from {1} ", databasename, tableName);
                        break;
                    case "SqlServer":
                        result = string.Format("use {0}; select top 1 * from {0}.dbo.{1} ", databasename, tableName);
                        break;
                }

                return result;
            }

            public string GetColumnStr(string tableName)
            {
                string result = string.Empty;
                // Lists each column's name, data type and maximum character length for the named
                // table.
                result = string.Format("select COLUMN_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH as DATA_LENGTH from INFORMATION_SCHEMA.COLUMNS where [Table_Name] ='{0}' ", tableName);


                return result;
            }

            public string GetTableName(string _database)
            {
                string result = string.Empty;
                switch (GetXML("DatabaseType"))
                {
                    case "MySql":
                        result = string.Format("SELECT TABLE_NAME FROM information_schema.tables WHERE table_schema =  '{0}'", _database);
                        break;

                    case "SqlServer":
                        // Lists table names sorted, leaving out names that start with sys, dt or
                        // cdo or contain view.
                        result = string.Format("use {0}; select [Table_Name] from information_schema.tables where [Table_Name] not like 'sys%' and  [Table_Name] not like 'dt%' and  [Table_Name] not like 'cdo%'  and  [Table_Name] not like '%view%' order by [Table_Name]", _database);
                        break;
                }

                return result;
            }

            public string GetColumnFilter(string strCommand)
            {
                string result = string.Empty;
                // The whole command is lower-cased and every occurrence of "select" is removed,
                // including any inside names or literals. For example, "SELECT a FROM T" becomes
                // "select top 1  a from t".
                string strcommand = strCommand.ToLower().Replace("select","");

                result = "select top 1 " + strcommand;
                return result;
            }

           

            public void WriteSetting(string key, string value)
            {
                
                XmlDocument _doc = loadConfigDocument();

                
                XmlNode node = _doc.SelectSingleNode("//connectionStrings");

                if (node == null)
                    throw new InvalidOperationException("appSettings section not found in config file.");

                try
                {
                    
                    // The leading // makes the search run over the whole document, not only under
                    // the connectionStrings node. A match gets its value attribute replaced, and
                    // with no match a new add element is appended under connectionStrings.
                    XmlElement e = (XmlElement)node.SelectSingleNode(string.Format("//add[@key='{0}']", key));
                    if (e != null)  
                        e.SetAttribute("value", value); 
                    else  
                    {   
                        e = _doc.CreateElement("add");
                        e.SetAttribute("key", key);
                        e.SetAttribute("value", value);
                        node.AppendChild(e);
                    }
                    // Overwrites the file at url with the changed document.
                    _doc.Save(url);
                }
                catch
                {
                    throw;
                }
            }

            public XmlDocument loadConfigDocument()
            {
                XmlDocument doc = null;
                try
                {
                    doc = new XmlDocument();
                    // With no resolver, loading does not fetch external resources such as DTDs or
                    // entities.
                    doc.XmlResolver = null;
                    doc.Load(url);
                    return doc;
                }
                catch (System.IO.FileNotFoundException e)
                {
                    // Only a missing file is wrapped here. Other load errors propagate unchanged.
                    throw new Exception("No configuration file found.", e);
                }
            }

            public string GetXML(string key)
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(url);
                string strvalue = string.Empty;
                XmlNodeList nl = doc.GetElementsByTagName("connectionStrings");
                // Scans the children of the first connectionStrings element. A child matches when
                // its first attribute's value equals key, and its second attribute's value is
                // taken, so attribute order matters. Later matches overwrite earlier ones, and
                // children without attributes throw inside the try and are skipped. No match
                // returns an empty string.
                for (int i = 0; i < nl[0].ChildNodes.Count; i++)
                {
                    try
                    {
                        if (nl[0].ChildNodes[i].Attributes[0].Value == key)
                        {
                            strvalue = nl[0].ChildNodes[i].Attributes[1].Value;
                        }
                    }
                    catch { }
                }
                return strvalue;
            }

        }
    }

    #endregion
}
