/*
 * Moves a delivery transfer-out order from the sending shop's database into a destination database
 * in three steps. CreateDeliveryTransferOutDataToSendtoDestination finds the transfer record and
 * resolves the destination from InventoryView. It writes that destination onto the record and
 * exports the order's tables into a DeliveryTransferData.
 * ReceiveDeliveryTransferOutDataAtDestination inserts those tables over the destination
 * connection. UpdateSendToDestinationSuccessAtFromShop then marks the record sent at the source
 * and moves it from the front table to the real one. The ref DeliveryTransferData carries state
 * between the steps, and each step reports failure as false with the exception text in resultText.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;
using POSDBSQLFront;
using TransferTransAndGenSaleDoc;
using pRoMiSeUtil;

namespace POSManageDataDeliveryTransfer
{
	public class pRoMiSeManageDeliveryTransferProcess
	{
		public static Boolean CreateDeliveryTransferOutDataToSendtoDestination(MySqlConnection conn, Int32 transactionID, Int32 computerID, ref DeliveryTransferData deliveryData, ref String resultText)
		{
			DataTable transactionDataTable;

			// A fresh instance replaces whatever the caller passed, so dsDeliveryData starts as an
			// empty DataSet.
			deliveryData = new DeliveryTransferData();

			try
			{
				// The front table is tried first, and the other table only when it returns no row.
				// IsInFrontTable records which one held the record, so the later updates target
				// that same table.
				transactionDataTable = ManageDeliveryTransferSQL.GetDeliveryTransferOutTransaction(GlobalVariable.manageDBUtil, conn, transactionID, computerID, true);
				if (transactionDataTable.Rows.Count == 0)
				{
					transactionDataTable = ManageDeliveryTransferSQL.GetDeliveryTransferOutTransaction(GlobalVariable.manageDBUtil, conn, transactionID, computerID, false);
					deliveryData.IsInFrontTable = false;
				}
				else
				{
					deliveryData.IsInFrontTable = true;
				}

				deliveryData.TransactionID = transactionID;
				deliveryData.ComputerID = computerID;
				if (transactionDataTable.Rows.Count == 0)
				{
					deliveryData.SendToDestinationStatus = 99;
				}

				deliveryData.FromShopID = Convert.ToInt32(transactionDataTable.Rows[0]["ShopID"]);
				deliveryData.FromShopName = POSUtilSQL.GetShopName(GlobalVariable.manageDBUtil, conn, deliveryData.FromShopID);

				deliveryData.ToShopID = Convert.ToInt32(transactionDataTable.Rows[0]["ToShopID"]);
				// FromShopID is matched against ViewFromProductLevelID and ToShopID against
				// InventoryID. Only the first returned row is used.
				DataTable invViewDataTable = ManageDeliveryTransferSQL.GetInventroyViewIPAddressAndDBName(GlobalVariable.manageDBUtil, conn, deliveryData.FromShopID, deliveryData.ToShopID);
				// Without a matching view row, the destination fields become empty strings rather
				// than null, and the update below writes those empty values.
				if (invViewDataTable.Rows.Count == 0)
				{
					deliveryData.ToShopName = "";
					deliveryData.DestinationIPAddress = "";
					deliveryData.DestinationDBName = "";
				}
				else
				{
					// Nulls are replaced in the in-memory row only; the InventoryView data in the
					// database is not changed.
					if (Convert.IsDBNull(invViewDataTable.Rows[0]["InventoryName"]))
					{
						invViewDataTable.Rows[0]["InventoryName"] = "";
					}
					if (Convert.IsDBNull(invViewDataTable.Rows[0]["IPAddress"]))
					{
						invViewDataTable.Rows[0]["IPAddress"] = "";
					}
					if (Convert.IsDBNull(invViewDataTable.Rows[0]["DatabaseName"]))
					{
						invViewDataTable.Rows[0]["DatabaseName"] = "";
					}

					deliveryData.ToShopName = Convert.ToString(invViewDataTable.Rows[0]["InventoryName"]);
					deliveryData.DestinationIPAddress = Convert.ToString(invViewDataTable.Rows[0]["IPAddress"]);
					deliveryData.DestinationDBName = Convert.ToString(invViewDataTable.Rows[0]["DatabaseName"]);
				}

				// Runs outside any transaction and before the export, so the exported transfer row
				// already carries this IP address and database name.
				ManageDeliveryTransferSQL.UpdateIPAddressAndDBNameInDeliveryTransferOut(GlobalVariable.manageDBUtil, conn, transactionID, computerID, deliveryData.DestinationIPAddress, deliveryData.DestinationDBName, deliveryData.IsInFrontTable);

				// A null SendTime is replaced with DateTime.MinValue, so Convert.ToDateTime reads
				// a value instead of DBNull.
				if (Convert.IsDBNull(transactionDataTable.Rows[0]["SendTime"]))
				{
					transactionDataTable.Rows[0]["SendTime"] = DateTime.MinValue;
				}
				deliveryData.SendTime = Convert.ToDateTime(transactionDataTable.Rows[0]["SendTime"]);
				deliveryData.SendToDestinationStatus = Convert.ToInt32(transactionDataTable.Rows[0]["SendToStatus"]);

				deliveryData.dsDeliveryData = ManageDeliveryTransferSQL.ExportDeliveryTransferOutDataSet(GlobalVariable.manageDBUtil, conn, transactionID, computerID);
			}
			catch (Exception ex)
			{
				// The full exception text, stack trace included, goes back to the caller.
				resultText = ex.ToString();
				return false;
			}

			resultText = "";
			return true;
		}

		/// <summary>
		/// Writes every table of deliveryData.dsDeliveryData into the destination's table of the
		/// same name in one transaction, so either the whole order arrives or nothing does.
		/// </summary>
		public static Boolean ReceiveDeliveryTransferOutDataAtDestination(MySqlConnection destinationConn, ref DeliveryTransferData deliveryData, ref String resultText)
		{
			MySqlTransaction receiveTrans;

			// BeginTransaction needs an open connection. The Serializable transaction means that
			// an insert failing in a later table also rolls back the rows of earlier tables.
			receiveTrans = destinationConn.BeginTransaction(IsolationLevel.Serializable);

			try
			{
				// Tables are inserted in DataSet order, so OrderTransaction goes first and
				// Delivery_TransferOutTransaction last.
				foreach (DataTable dtTable in deliveryData.dsDeliveryData.Tables)
				{
					ManageDeliveryTransferSQL.InsertDeliveryTransferOutDataTable(destinationConn, receiveTrans, dtTable);
				}

				receiveTrans.Commit();
			}
			catch (Exception ex)
			{
				receiveTrans.Rollback();

				resultText = ex.ToString();
				return false;
			}

			resultText = "";
			return true;
		}

		public static Boolean UpdateSendToDestinationSuccessAtFromShop(MySqlConnection conn, ref DeliveryTransferData deliveryData, ref String resultText)
		{
			String sendTime;
			MySqlTransaction deliveryTrans;

			// The time comes from the server clock. It is read before the transaction opens and is
			// formatted as text for the update statement.
			sendTime = pRoMiSeUtil.pRoMiSeUtil.FormatDateTimeForMySQL(POSUtilSQL.GetServerCurrentDateTime(GlobalVariable.manageDBUtil, conn));

			deliveryTrans = conn.BeginTransaction(IsolationLevel.Serializable);

			try
			{
				// Status 1 goes to the table named by IsInFrontTable. The front-to-real transfer
				// then runs in the same transaction, so both commit or roll back together.
				ManageDeliveryTransferSQL.UpdateSendToStatusInDeliveryTransferOut(GlobalVariable.manageDBUtil, conn, deliveryTrans, deliveryData.TransactionID, deliveryData.ComputerID, 1, sendTime, deliveryData.IsInFrontTable);
				POSTransferTransactionAndGenerateSaleDocument.TransferDeliveryTransferOutFromFrontToRealTable(GlobalVariable.manageDBUtil, conn, deliveryTrans, deliveryData.TransactionID, deliveryData.ComputerID);

				deliveryTrans.Commit();
			}
			catch (Exception ex)
			{
				deliveryTrans.Rollback();

				resultText = ex.ToString();
				return false;
			}

			resultText = "";
			return true;
		}

	}

	/// <summary>
	/// Carries one transfer's identity, routing, status and exported tables between the three
	/// process steps.
	/// </summary>
	public class DeliveryTransferData
	{
		public Int32 TransactionID;
		public Int32 ComputerID;
		public Int32 FromShopID;
		public String FromShopName;
		public Int32 ToShopID;
		public String ToShopName;
		public String DestinationIPAddress;
		public String DestinationDBName;
		public Int32 SendToDestinationStatus;
		public DateTime SendTime;
		public DataSet dsDeliveryData;
		/// <summary>
		/// True when the record was found in Delivery_TransferOutTransactionFront.
		/// </summary>
		public Boolean IsInFrontTable;

		public DeliveryTransferData()
		{
			this.dsDeliveryData = new DataSet();
		}
	}
}
