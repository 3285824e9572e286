// Stand-in for the POS suite's pRoMiSeUtil assembly: the two SQL text helpers this library calls.
using System;
using System.Globalization;

namespace pRoMiSeUtil
{
	public class pRoMiSeUtil
	{
		/// <summary>
		/// A MySQL datetime literal, quotes included, written with the invariant culture.
		/// </summary>
		public static String FormatDateTimeForMySQL(DateTime dateValue)
		{
			return "'" + dateValue.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
		}

		/// <summary>
		/// Escapes a value for use inside '...' so that it is stored as typed.
		/// </summary>
		public static String ReplaceSuitableStringForSQL(String textValue)
		{
			return textValue.Replace("\\", "\\\\").Replace("'", "''");
		}
	}
}
