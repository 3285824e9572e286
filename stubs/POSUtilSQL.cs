// Stand-in for the POS suite's POSDBSQLFront assembly: the shop name and the server clock, as this library reads them.
using System;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace POSDBSQLFront
{
	public class POSUtilSQL
	{
		public static String GetShopName(CDBUtil dbUtil, MySqlConnection objCnn, Int32 shopID)
		{
			MySqlCommand objCmd = new MySqlCommand("Select ShopName From ShopData Where ShopID = @ShopID", objCnn);
			objCmd.Parameters.AddWithValue("@ShopID", shopID);
			return Convert.ToString(objCmd.ExecuteScalar());
		}

		public static DateTime GetServerCurrentDateTime(CDBUtil dbUtil, MySqlConnection objCnn)
		{
			return Convert.ToDateTime(dbUtil.List("Select NOW()", objCnn).Rows[0][0]);
		}
	}
}
