/*
 * Builds and runs the MySQL statements that read, update and copy delivery transfer-out records.
 * Integer IDs are concatenated straight into SQL text, and string values pass through
 * ReplaceSuitableStringForSQL before being quoted. Several helpers choose between
 * Delivery_TransferOutTransactionFront and Delivery_TransferOutTransaction by a flag. The export
 * and add-or-update helpers pick their table themselves. The export names each table after its
 * source, so the parameterised row copier can write every table into the same-named table at the
 * destination.
 */
using System;
using System.Data;
using POSMySQL.POSControl;
using MySql.Data.MySqlClient;

namespace POSManageDataDeliveryTransfer
{
	public class ManageDeliveryTransferSQL
	{
		/// <summary>
		/// Collects six tables filtered by ComputerID and TransactionID. A table is still added
		/// when it has no rows.
		/// </summary>
		public static DataSet ExportDeliveryTransferOutDataSet(CDBUtil dbUtil, MySqlConnection objCnn, Int32 transID, Int32 transComID)
		{
			DataSet dtSet = new DataSet();
			DataTable dtTable;
			String strSQL;

			strSQL = "Select * From OrderTransaction Where ComputerID = " + transComID + " AND TransactionID = " + transID;
			dtTable = dbUtil.List(strSQL, objCnn);
			// TableName matters because InsertDeliveryTransferOutDataTable uses it as the target
			// table.
			dtTable.TableName = "OrderTransaction";
			dtSet.Tables.Add(dtTable);

			strSQL = "Select * From OrderDetail Where ComputerID = " + transComID + " AND TransactionID = " + transID;
			dtTable = dbUtil.List(strSQL, objCnn);
			dtTable.TableName = "OrderDetail";
			dtSet.Tables.Add(dtTable);

			strSQL = "Select * From OrderDiscountDetail Where ComputerID = " + transComID + " AND TransactionID = " + transID;
			dtTable = dbUtil.List(strSQL, objCnn);
			dtTable.TableName = "OrderDiscountDetail";
			dtSet.Tables.Add(dtTable);

			strSQL = "Select * From PayByVoucher Where ComputerID = " + transComID + " AND TransactionID = " + transID;
			dtTable = dbUtil.List(strSQL, objCnn);
			dtTable.TableName = "PayByVoucher";
			dtSet.Tables.Add(dtTable);

			strSQL = "Select * From OrderTransactionDeliveryDetail Where ComputerID = " + transComID + " AND TransactionID = " + transID;
			dtTable = dbUtil.List(strSQL, objCnn);
			dtTable.TableName = "OrderTransactionDeliveryDetail";
			dtSet.Tables.Add(dtTable);

			// The front table is tried first, but the result is always named
			// Delivery_TransferOutTransaction. The destination therefore receives the row in the
			// non-front table whichever source held it.
			strSQL = "Select * From Delivery_TransferOutTransactionFront Where ComputerID = " + transComID + " AND TransactionID = " + transID;
			dtTable = dbUtil.List(strSQL, objCnn);
			if (dtTable.Rows.Count == 0)
			{
				strSQL = "Select * From Delivery_TransferOutTransaction Where ComputerID = " + transComID + " AND TransactionID = " + transID;
				dtTable = dbUtil.List(strSQL, objCnn);
			}
			dtTable.TableName = "Delivery_TransferOutTransaction";
			dtSet.Tables.Add(dtTable);

			return dtSet;
		}

		public static DataTable GetDeliveryTransferOutTransaction(CDBUtil dbUtil, MySqlConnection objCnn, Int32 transID, Int32 transComID, Boolean isInFrontTable)
		{
			String strSQL, strTableName;

			if (isInFrontTable == false)
			{
				// The names are padded with spaces because the query joins "From ", the name and
				// "Where" directly. For example, transID 5 and transComID 2 give "Select * From
				// Delivery_TransferOutTransactionFront Where TransactionID = 5 AND ComputerID =
				// 2".
				strTableName = " Delivery_TransferOutTransaction ";
			}
			else
			{
				strTableName = " Delivery_TransferOutTransactionFront ";
			}

			strSQL = "Select * From " + strTableName + "Where TransactionID = " + transID + " AND ComputerID = " + transComID;

			return dbUtil.List(strSQL, objCnn);
		}

		public static DataTable GetInventroyViewIPAddressAndDBName(CDBUtil dbUtil, MySqlConnection objCnn, Int32 viewFromInvID, Int32 invID)
		{
			String strSQL;

			// viewFromInvID is compared with ViewFromProductLevelID and invID with InventoryID.
			strSQL = "Select * From InventoryView Where ViewFromProductLevelID = " + viewFromInvID + " AND InventoryID = " + invID;

			return dbUtil.List(strSQL, objCnn);
		}

		public static Int32 UpdateIPAddressAndDBNameInDeliveryTransferOut(CDBUtil dbUtil, MySqlConnection objCnn, Int32 transID, Int32 transComID, String ipAddress, String dbName, Boolean isInFrontTable)
		{
			String strSQL, strTableName;

			if (isInFrontTable == true)
			{
				// The trailing space keeps the table name apart from the "Set" that follows it.
				strTableName = "Delivery_TransferOutTransactionFront ";
			}
			else
			{
				strTableName = "Delivery_TransferOutTransaction ";
			}

			// Empty strings are written as '' rather than NULL.
			strSQL = "Update " + strTableName + "Set IPAddress = '" + pRoMiSeUtil.pRoMiSeUtil.ReplaceSuitableStringForSQL(ipAddress) + "', DatabaseName = '" + pRoMiSeUtil.pRoMiSeUtil.ReplaceSuitableStringForSQL(dbName) + "' Where TransactionID = " + transID + " AND ComputerID = " + transComID;

			return dbUtil.sqlExecute(strSQL, objCnn);
		}

		public static Int32 UpdateSendToStatusInDeliveryTransferOut(CDBUtil dbUtil, MySqlConnection objCnn, MySqlTransaction objTrans, Int32 transID, Int32 transComID, Int32 sendToStatus, String sendTime, Boolean isInFrontTable)
		{
			String strSQL, strTableName;

			if (isInFrontTable == true)
			{
				strTableName = "Delivery_TransferOutTransactionFront ";
			}
			else
			{
				strTableName = "Delivery_TransferOutTransaction ";
			}

			// sendTime is concatenated without quotes, so the caller's string must already form a
			// valid SQL value.
			strSQL = "Update " + strTableName + "Set SendToStatus = " + sendToStatus + ", SendTime = " + sendTime + " Where TransactionID = " + transID + " AND ComputerID = " + transComID;

			// Runs under objTrans, so the status change commits or rolls back with the caller's
			// other work in that transaction.
			return dbUtil.sqlExecute(strSQL, objCnn, objTrans);
		}

		/// <summary>
		/// Writes only to the front table. It selects first, then inserts a new row or updates
		/// every column except the two keys of the existing row.
		/// </summary>
		public static Int32 AddOrUpdateDeliveryTransferOutTransaction(CDBUtil dbUtil, MySqlConnection objCnn, Int32 transID, Int32 transComID, Int32 shopID, Int32 toShopID, String transferOutName, String transferOutTelephone, String transferOutMobile, String transferOutNote)
		{
			DataTable dtTable;
			String strSQL;

			strSQL = "Select * From Delivery_TransferOutTransactionFront Where TransactionID = " + transID + " AND ComputerID = " + transComID;
			dtTable = dbUtil.List(strSQL, objCnn);

			if (dtTable.Rows.Count == 0)
			{
				strSQL = "Insert INTO Delivery_TransferOutTransactionFront(TransactionID, ComputerID, ShopID, ToShopID, TransferOutName, TransferOutTelephone, TransferOutMobile, TransferOutNote) "
						+ "VALUES(" + transID + ", " + transComID + ", " + shopID + ", " + toShopID + ", '" + pRoMiSeUtil.pRoMiSeUtil.ReplaceSuitableStringForSQL(transferOutName) + "', '" + pRoMiSeUtil.pRoMiSeUtil.ReplaceSuitableStringForSQL(transferOutTelephone) + "', '" + pRoMiSeUtil.pRoMiSeUtil.ReplaceSuitableStringForSQL(transferOutMobile) + "', '" + pRoMiSeUtil.pRoMiSeUtil.ReplaceSuitableStringForSQL(transferOutNote) + "') ";
			}
			else
			{
				strSQL = "Update Delivery_TransferOutTransactionFront Set ShopID = " + shopID + ", ToShopID = " + toShopID + ", TransferOutName = '" + pRoMiSeUtil.pRoMiSeUtil.ReplaceSuitableStringForSQL(transferOutName) + "', TransferOutTelephone = '" + pRoMiSeUtil.pRoMiSeUtil.ReplaceSuitableStringForSQL(transferOutTelephone) + "', TransferOutMobile = '" + pRoMiSeUtil.pRoMiSeUtil.ReplaceSuitableStringForSQL(transferOutMobile) + "', TransferOutNote = '" + pRoMiSeUtil.pRoMiSeUtil.ReplaceSuitableStringForSQL(transferOutNote) + "' Where TransactionID = " + transID + " AND ComputerID = " + transComID;
			}
			return dbUtil.sqlExecute(strSQL, objCnn);
		}

		/// <summary>
		/// Inserts every row of dtTable into the table of the same name, inside objTrans. Column
		/// names come from dtTable; values are passed as parameters, so DBNull stays NULL.
		/// </summary>
		public static Int32 InsertDeliveryTransferOutDataTable(MySqlConnection objCnn, MySqlTransaction objTrans, DataTable dtTable)
		{
			MySqlCommand objCmd;
			String strSQL, strColumns = "", strValues = "";
			Int32 i, rowsAffected = 0;

			// Builds the column list and positional placeholders once for all rows. For example,
			// columns A, B and C give "(`A`, `B`, `C`) VALUES(@p0, @p1, @p2)".
			for (i = 0; i < dtTable.Columns.Count; i++)
			{
				strColumns += (i == 0 ? "`" : ", `") + dtTable.Columns[i].ColumnName + "`";
				strValues += (i == 0 ? "@p" : ", @p") + i;
			}
			strSQL = "Insert INTO `" + dtTable.TableName + "`(" + strColumns + ") VALUES(" + strValues + ")";

			foreach (DataRow dtRow in dtTable.Rows)
			{
				// A new command per row keeps parameters from piling up across rows. Each @pi is
				// bound to the row value at the same column index.
				objCmd = new MySqlCommand(strSQL, objCnn, objTrans);
				for (i = 0; i < dtTable.Columns.Count; i++)
				{
					objCmd.Parameters.AddWithValue("@p" + i, dtRow[i]);
				}
				// The counts reported by ExecuteNonQuery are summed. A table without rows runs no
				// statement and returns 0.
				rowsAffected += objCmd.ExecuteNonQuery();
			}
			return rowsAffected;
		}
	}
}
