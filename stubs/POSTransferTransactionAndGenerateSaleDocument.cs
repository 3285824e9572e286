// Stand-in for the POS suite's TransferTransAndGenSaleDoc assembly: moving a delivery transfer-out header out of the working table.
using System;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace TransferTransAndGenSaleDoc
{
	public class POSTransferTransactionAndGenerateSaleDocument
	{
		/// <summary>
		/// Copies the order's header row from Delivery_TransferOutTransactionFront into
		/// Delivery_TransferOutTransaction and deletes it from the working table, inside objTrans.
		/// </summary>
		public static void TransferDeliveryTransferOutFromFrontToRealTable(CDBUtil dbUtil, MySqlConnection objCnn, MySqlTransaction objTrans, Int32 transID, Int32 transComID)
		{
			String strWhere = " From Delivery_TransferOutTransactionFront Where TransactionID = @TransactionID AND ComputerID = @ComputerID";

			foreach (String strSQL in new String[] { "Insert INTO Delivery_TransferOutTransaction Select *" + strWhere, "Delete" + strWhere })
			{
				MySqlCommand objCmd = new MySqlCommand(strSQL, objCnn, objTrans);
				objCmd.Parameters.AddWithValue("@TransactionID", transID);
				objCmd.Parameters.AddWithValue("@ComputerID", transComID);
				objCmd.ExecuteNonQuery();
			}
		}
	}
}
