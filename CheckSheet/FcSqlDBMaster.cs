/*
 * Wraps SQL Server access for the pages. Each query helper of Function builds a new connection
 * from the ConnectionStringMaster entry and runs one command with the caller's parameters. It then
 * closes the connection and returns a DataSet, DataTable, byte array or error text. Other methods
 * only build SQL text, picking a form from the DatabaseType entry of the XML file at url, or
 * rewrite that file. Command, adapter, table and connection sit in instance fields that every call
 * overwrites, so an instance serves one call at a time.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace FcSql
{
	public class FcSqlDBMaster
	{
		private SqlConnection oleconn;

		private string value;

		public FcSqlDBMaster(string value, SqlConnection oleconn)
		{
			this.value = value;
			this.oleconn = oleconn;
		}
	}

		/// <summary>
		/// Both Dispose methods have empty bodies, so a using block frees nothing; resources are
		/// released by each helper's own Close and Dispose calls and by closeconnection.
		/// </summary>
		public class Function : IDisposable
		{

			private SqlCommand olecomm = null;

			private SqlDataAdapter oleda = null;

			private SqlDataReader oledr = null;

			/// <summary>
			/// Static, so every instance shares it; GetXML, loadConfigDocument and WriteSetting
			/// read or save this file, while the query connection string comes from
			/// ConfigurationManager instead.
			/// </summary>
			public static string url = "C://CCRMs/Web.config";

			private DataSet ds = null;

			private DataTable dt = null;

			private SqlConnection oleconn;

			void IDisposable.Dispose()
			{
			}

			public void Dispose()
			{
			}

			/// <summary>
			/// Needs a prior helper call: before Connect oleconn is null, and before a command is
			/// built olecomm is null, and either throws NullReferenceException here.
			/// </summary>
			public void closeconnection()
			{
				oleconn.Close();
				oleconn.Dispose();
				olecomm.Dispose();
			}

			public string EvolutionConnect()
			{
				var connectionString = ConfigurationManager.ConnectionStrings["ConnectionStringMaster"].ConnectionString;
				oleconn = new SqlConnection(connectionString);
				return connectionString;
			}
			public void Connect()
			{
				var connectionString = ConfigurationManager.ConnectionStrings["ConnectionStringMaster"].ConnectionString;
				oleconn = new SqlConnection(connectionString);
			}
            /// <summary>
            /// Returns an empty string on success and the SqlException message on failure, so
            /// callers detect failures from the text, as save does when it searches for
            /// "duplicate".
            /// </summary>
            public string ExecSQLStatement(string sqlString, params SqlParameter[] parameters)
			{
				string pResult = string.Empty;
				Connect();
				try
				{
					olecomm = new SqlCommand(sqlString.ToString(), oleconn);
					olecomm.Parameters.AddRange(parameters);
					oleconn.Open();
					olecomm.ExecuteNonQuery();
				}
				catch (SqlException ex)
				{
					pResult = ex.Message;
				}
				oleconn.Close();
				olecomm.Dispose();
				return pResult;
			}
			/// <summary>
			/// The adapter opens and closes the still-closed connection itself during Fill; the
			/// inner catch swallows any Fill error, so a failing query returns the new DataSet,
			/// typically with no tables, instead of throwing.
			/// </summary>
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
						oleda.Fill(ds);
					}
					catch
					{
					}
				}
				catch (SqlException)
				{
				}
				oleconn.Close();
				olecomm.Dispose();
				oleda.Dispose();
				return ds;
			}
			/// <summary>
			/// An empty sqlString skips the query and returns the dt field unchanged, which is the
			/// previous call's table on this instance or null; a SqlException during Fill is
			/// swallowed and the freshly created table is returned.
			/// </summary>
			public DataTable SQL_DataTable(string sqlString, params SqlParameter[] parameters)
			{
				Connect();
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
					catch (SqlException)
					{
					}
					oleconn.Close();
					olecomm.Dispose();
					oleda.Dispose();
				}
				return dt;
			}
			/// <summary>
			/// ExecuteReader, unlike the adapter, needs an open connection, hence the explicit
			/// Open; Load runs only when HasRows is true, so a query with no rows returns a table
			/// with no columns.
			/// </summary>
			public DataTable SQL_DataReader(string sqlString, params SqlParameter[] parameters)
			{
				Connect();
				try
				{
					dt = new DataTable();
					if (oleconn.State.ToString().ToLower() == "closed")
					{
						oleconn.Open();
					}
					olecomm = new SqlCommand(sqlString.ToString(), oleconn);
					olecomm.Parameters.AddRange(parameters);
					oledr = olecomm.ExecuteReader();
					if (oledr.HasRows)
					{
						dt.Load(oledr);
					}
				}
				catch (SqlException)
				{
				}
				oleconn.Close();
				return dt;
			}
			/// <summary>
			/// Returns the first column of the first row cast to byte[]: null when there is no row,
			/// and an InvalidCastException, not caught here, for a DBNull or non-binary value.
			/// </summary>
			public byte[] SQL_ExecuteScalar(string sqlString)
			{
				byte[] buffer = null;
				Connect();
				try
				{
					dt = new DataTable();
					olecomm = new SqlCommand(sqlString.ToString(), oleconn);
					oleconn.Open();
					buffer = (byte[])olecomm.ExecuteScalar();
				}
				catch (SqlException)
				{
				}
				oleconn.Close();
				olecomm.Dispose();
				return buffer;
			}
			public string GetColumn(string databasename, string tableName)
			{
				string returnValue = string.Empty;
				string DBType = GetXML("DatabaseType");
				switch (DBType)
				{
					case "MySql":
						returnValue = string.Format("use {0}; select top 1 * from {1} ", databasename, tableName);
						break;
					case "SqlServer":
						returnValue = string.Format("use {0}; select top 1 * from {0}.dbo.{1} ", databasename, tableName);
						break;
				}
				return returnValue;
			}
			public string GetColumnStr(string tableName)
			{
				string returnValue = string.Empty;
				returnValue = string.Format("select COLUMN_NAME,DATA_TYPE,CHARACTER_MAXIMUM_LENGTH as DATA_LENGTH from INFORMATION_SCHEMA.COLUMNS where [Table_Name] ='{0}' ", tableName);
				return returnValue;
			}
			public string GetTableName(string _database)
			{
				string returnValue = string.Empty;
				string DBType = GetXML("DatabaseType");
				switch (DBType)
				{
					case "MySql":
						returnValue = string.Format("SELECT TABLE_NAME FROM information_schema.tables WHERE table_schema =  '{0}'", _database);
						break;
					case "SqlServer":
						returnValue = string.Format("use {0}; select [Table_Name] from information_schema.tables where [Table_Name] not like 'sys%' and  [Table_Name] not like 'dt%' and  [Table_Name] not like 'cdo%'  and  [Table_Name] not like '%view%' order by [Table_Name]", _database);
						break;
				}
				return returnValue;
			}

			/// <summary>
			/// Lowercases the whole command and deletes every "select" in it before prefixing one,
			/// so "SELECT a FROM T" becomes "select top 1  a from t".
			/// </summary>
			public string GetColumnFilter(string strCommand)
			{
				string returnValue = string.Empty;
				string sqlFilter = strCommand.ToLower().Replace("select", "");
				returnValue = "select top 1 " + sqlFilter;
				return returnValue;
			}

			/// <summary>
			/// Updates the value attribute of a matching add element, or appends a new one under
			/// connectionStrings, then saves the whole document back over url; a missing section
			/// throws before anything is written.
			/// </summary>
			public void WriteSetting(string key, string value)
			{
				XmlDocument xmlDoc = loadConfigDocument();
				XmlNode node = xmlDoc.SelectSingleNode("//connectionStrings");
				if (node == null)
					throw new InvalidOperationException("appSettings section not found in config file.");

				try
				{
					XmlElement elem = (XmlElement)node.SelectSingleNode(string.Format("//add[@key='{0}']", key));
					if (elem != null)
					{
						elem.SetAttribute("value", value);
					}
					else
					{
						elem = xmlDoc.CreateElement("add");
						elem.SetAttribute("key", key);
						elem.SetAttribute("value", value);
						node.AppendChild(elem);
					}
					xmlDoc.Save(url);
				}
				catch (Exception)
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
					doc.Load(url);
					return doc;
				}
				catch (System.IO.FileNotFoundException e)
				{
					throw new Exception("No configuration file found.", e);
				}
			}

			/// <summary>
			/// Compares each child's first attribute with key and returns its second, so attribute
			/// order matters: an add element with name K then connectionString V returns V for K.
			/// The loop never stops early, so the last match wins. Children whose attribute access
			/// throws, such as comments with null Attributes, are skipped, and no match returns an
			/// empty string.
			/// </summary>
			public string GetXML(string key)
			{
				var doc = new XmlDocument();
				doc.Load(url);
				string appkey = string.Empty;
				XmlNodeList elemList = doc.GetElementsByTagName("connectionStrings");

				for (int i = 0; i < elemList[0].ChildNodes.Count; i++)
				{
					try
					{
						if (elemList[0].ChildNodes[i].Attributes[0].Value == key)
						{
							appkey = elemList[0].ChildNodes[i].Attributes[1].Value;
						}
					}
					catch
					{
					}
				}

				return appkey;
			}
		}
} 
