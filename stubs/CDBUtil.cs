// Stand-in for the POS suite's POSMySQL assembly: its database helper, with only the members this library calls.
using System;
using System.Data;
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
	public class CDBUtil
	{
		public DataTable List(String strSQL, MySqlConnection objCnn)
		{
			DataTable dtTable = new DataTable();
			new MySqlDataAdapter(new MySqlCommand(strSQL, objCnn)).Fill(dtTable);
			return dtTable;
		}

		public Int32 sqlExecute(String strSQL, MySqlConnection objCnn)
		{
			return sqlExecute(strSQL, objCnn, null);
		}

		public Int32 sqlExecute(String strSQL, MySqlConnection objCnn, MySqlTransaction objTrans)
		{
			return new MySqlCommand(strSQL, objCnn, objTrans).ExecuteNonQuery();
		}
	}
}
