/*
 * xUnit tests that drive the delivery-transfer process through the two MySQL databases,
 * pos_from_shop and pos_to_shop, on one server. A static constructor seeds the sending shop's
 * reference rows once, and small helpers open connections, run positional parameterised SQL and
 * turn tables into sorted text for comparison. The tests follow the process in order: Create at
 * the sending shop, Receive at the destination, then UpdateSendSuccess back at the sending shop.
 * Each test uses its own transaction IDs, so rows left by one test don't meet another test's
 * queries.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using MySql.Data.MySqlClient;
using POSManageDataDeliveryTransfer;
using POSMySQL.POSControl;
using Xunit;

// Runs against the databases that tests/run.sh creates: pos_from_shop (sending shop) and pos_to_shop (destination).
public class DeliveryTransferTests
{
	/// <summary>
	/// Runs once before the first test. It gives shop 1 a name and an InventoryView row that maps
	/// shop 2 to the pos_to_shop database on this server, which Create reads for the destination
	/// name, address and database.
	/// </summary>
	static DeliveryTransferTests()
	{
		using (MySqlConnection conn = Open("127.0.0.1", "pos_from_shop"))
		{
			Insert(conn, "ShopData", 1, "Main Shop");
			Insert(conn, "InventoryView", 1, 2, "Branch Two", "127.0.0.1", "pos_to_shop");
		}
	}

	/// <summary>
	/// The caller owns the open connection and must dispose it, as each test does with using.
	/// </summary>
	static MySqlConnection Open(String server, String dbName)
	{
		MySqlConnection conn = new MySqlConnection("Server=" + server + ";User Id=posdelivery;Password=posdelivery;Database=" + dbName);
		conn.Open();
		return conn;
	}

	static DataTable Sql(MySqlConnection conn, String strSQL, params Object[] values)
	{
		MySqlCommand cmd = new MySqlCommand(strSQL, conn);
		for (Int32 i = 0; i < values.Length; i++)
		{
			cmd.Parameters.AddWithValue("@p" + i, values[i]);
		}
		DataTable dt = new DataTable();
		new MySqlDataAdapter(cmd).Fill(dt);
		return dt;
	}

	static void Insert(MySqlConnection conn, String table, params Object[] values)
	{
		// Relies on the table's column order. Three values give "VALUES(@p0, @p1, @p2)".
		Sql(conn, "Insert INTO " + table + " VALUES(" + String.Join(", ", values.Select((v, i) => "@p" + i)) + ")", values);
	}

	static void AddHeader(MySqlConnection conn, String table, Int32 transID, Int32 toShopID)
	{
		// Twelve values: the transaction ID, 1, 1, the destination shop and three text fields,
		// then NULLs around a 0 status. The last NULL is what a later test reads back as SendTime.
		Insert(conn, table, transID, 1, 1, toShopID, "Ann", "02", "08", DBNull.Value, DBNull.Value, DBNull.Value, 0, DBNull.Value);
	}

	// A prepared order with rows in all six tables, NULLs among them.
	static void AddOrder(MySqlConnection conn, Int32 transID)
	{
		AddHeader(conn, "Delivery_TransferOutTransactionFront", transID, 2);
		Insert(conn, "OrderTransaction", transID, 1, 1, new DateTime(2026, 12, 1, 10, 30, 0), DBNull.Value);
		Insert(conn, "OrderDetail", 1, transID, 1, 7, 2.5m, DBNull.Value);
		Insert(conn, "OrderDetail", 2, transID, 1, 8, 1m, "no ice");
		Insert(conn, "OrderDiscountDetail", 1, transID, 1, DBNull.Value, 0.5m);
		Insert(conn, "PayByVoucher", 1, transID, 1, "V-1", 3m);
		Insert(conn, "OrderTransactionDeliveryDetail", transID, 1, "Bob", "1 Road", DBNull.Value);
	}

	static Boolean Create(MySqlConnection conn, Int32 transID, out DeliveryTransferData data, out String resultText)
	{
		data = null;
		resultText = null;
		return pRoMiSeManageDeliveryTransferProcess.CreateDeliveryTransferOutDataToSendtoDestination(conn, transID, 1, ref data, ref resultText);
	}

	static String[] Rows(DataTable dt)
	{
		return dt.Rows.Cast<DataRow>().Select(r => String.Join("|", r.ItemArray.Select(v => v is DBNull ? "NULL" : Convert.ToString(v, CultureInfo.InvariantCulture)))).OrderBy(s => s).ToArray();
	}

	[Fact]
	public void AddOrUpdateHeader_SecondCallUpdatesTheOneWorkingRowAndKeepsQuotes()
	{
		using (MySqlConnection conn = Open("127.0.0.1", "pos_from_shop"))
		{
			ManageDeliveryTransferSQL.AddOrUpdateDeliveryTransferOutTransaction(new CDBUtil(), conn, 40, 1, 1, 2, "Ann", "02", "08", "first");
			// Same transaction and computer as the first call, so the one existing working row is
			// updated rather than a second one added. The quote and backslash must come back
			// exactly as typed.
			ManageDeliveryTransferSQL.AddOrUpdateDeliveryTransferOutTransaction(new CDBUtil(), conn, 40, 1, 1, 3, "O'Neil", @"a\b", "09", "second");

			Assert.Equal(new[] { @"40|1|1|3|O'Neil|a\b|09|second|NULL|NULL|0|NULL" }, Rows(Sql(conn, "Select * From Delivery_TransferOutTransactionFront Where TransactionID = @p0", 40)));
		}
	}

	[Fact]
	public void Create_PreparesAWorkingTableOrderWithItsOwnRows()
	{
		using (MySqlConnection conn = Open("127.0.0.1", "pos_from_shop"))
		{
			AddOrder(conn, 10);
			// Order 11 fills the same tables, so each "1/1" count below proves the data set holds
			// only order 10's rows.
			AddOrder(conn, 11);

			Assert.True(Create(conn, 10, out DeliveryTransferData data, out String resultText), resultText);
			Assert.Equal("", resultText);
			// SendTime is DateTime.MinValue and the status is 0 because the header's send time is
			// NULL.
			Assert.Equal(new Object[] { 10, 1, 1, "Main Shop", 2, "Branch Two", "127.0.0.1", "pos_to_shop", 0, DateTime.MinValue, true },
				new Object[] { data.TransactionID, data.ComputerID, data.FromShopID, data.FromShopName, data.ToShopID, data.ToShopName, data.DestinationIPAddress, data.DestinationDBName, data.SendToDestinationStatus, data.SendTime, data.IsInFrontTable });
			Assert.Equal(new[] { "127.0.0.1|pos_to_shop" }, Rows(Sql(conn, "Select IPAddress, DatabaseName From Delivery_TransferOutTransactionFront Where TransactionID = @p0", 10)));
			Assert.Equal(new[] { "OrderTransaction 1/1", "OrderDetail 2/2", "OrderDiscountDetail 1/1", "PayByVoucher 1/1", "OrderTransactionDeliveryDetail 1/1", "Delivery_TransferOutTransaction 1/1" },
				data.dsDeliveryData.Tables.Cast<DataTable>().Select(t => t.TableName + " " + t.Select("TransactionID = 10").Length + "/" + t.Rows.Count));
		}
	}

	[Fact]
	public void Create_MainTableOrderWithoutViewRow_AndMissingOrder()
	{
		using (MySqlConnection conn = Open("127.0.0.1", "pos_from_shop"))
		{
			// This header is only in the main table, and its destination shop 3 has no
			// InventoryView row. The names, address and database therefore come back empty, and
			// the empty address and database are written back, which shows as "|".
			Insert(conn, "Delivery_TransferOutTransaction", 12, 1, 1, 3, "Ann", "02", "08", DBNull.Value, DBNull.Value, DBNull.Value, 1, new DateTime(2026, 12, 2, 9, 0, 0));

			Assert.True(Create(conn, 12, out DeliveryTransferData data, out String resultText), resultText);
			Assert.Equal(new Object[] { false, "", "", "", 1, new DateTime(2026, 12, 2, 9, 0, 0), "Delivery_TransferOutTransaction 1" },
				new Object[] { data.IsInFrontTable, data.ToShopName, data.DestinationIPAddress, data.DestinationDBName, data.SendToDestinationStatus, data.SendTime, data.dsDeliveryData.Tables[5].TableName + " " + data.dsDeliveryData.Tables[5].Rows.Count });
			Assert.Equal(new[] { "|" }, Rows(Sql(conn, "Select IPAddress, DatabaseName From Delivery_TransferOutTransaction Where TransactionID = @p0", 12)));

			// No header exists for 99 in either table. Create returns false and puts the
			// exception's name in resultText.
			Assert.False(Create(conn, 99, out data, out resultText));
			Assert.Contains("IndexOutOfRangeException", resultText);
		}
	}

	[Fact]
	public void Receive_WritesEveryRowOnceAndRefusesTheSameOrderAgain()
	{
		using (MySqlConnection conn = Open("127.0.0.1", "pos_from_shop"))
		{
			AddOrder(conn, 20);
			Assert.True(Create(conn, 20, out DeliveryTransferData data, out String resultText), resultText);

			using (MySqlConnection destinationConn = Open(data.DestinationIPAddress, data.DestinationDBName))
			{
				Assert.True(pRoMiSeManageDeliveryTransferProcess.ReceiveDeliveryTransferOutDataAtDestination(destinationConn, ref data, ref resultText), resultText);
				Assert.Equal("", resultText);
				// Snapshot of what was sent, taken before the key is changed.
				String[][] sentRows = data.dsDeliveryData.Tables.Cast<DataTable>().Select(Rows).ToArray();

				// A new key for the first table only, so the second receive fails after writing it.
				data.dsDeliveryData.Tables[0].Rows[0]["ComputerID"] = 9;
				Assert.False(pRoMiSeManageDeliveryTransferProcess.ReceiveDeliveryTransferOutDataAtDestination(destinationConn, ref data, ref resultText));
				Assert.Contains("Duplicate entry", resultText);

				for (Int32 i = 0; i < sentRows.Length; i++)
				{
					// The destination still matches the snapshot, so the row that the failed
					// receive wrote into the first table did not remain.
					Assert.Equal(sentRows[i], Rows(Sql(destinationConn, "Select * From " + data.dsDeliveryData.Tables[i].TableName)));
				}
			}
		}
	}

	[Fact]
	public void UpdateSendSuccess_MovesTheSentHeaderOrLeavesItWhenTheMoveFails()
	{
		using (MySqlConnection conn = Open("127.0.0.1", "pos_from_shop"))
		{
			AddHeader(conn, "Delivery_TransferOutTransactionFront", 30, 2);
			Assert.True(Create(conn, 30, out DeliveryTransferData data, out String resultText), resultText);
			Assert.True(pRoMiSeManageDeliveryTransferProcess.UpdateSendToDestinationSuccessAtFromShop(conn, ref data, ref resultText), resultText);
			Assert.Equal("", resultText);
			// A single query checks three things: no working row is left, the status is 1, and the
			// send time is within 5 seconds of the server clock.
			Assert.Equal(new[] { "0|1|1" }, Rows(Sql(conn, "Select (Select Count(*) From Delivery_TransferOutTransactionFront Where TransactionID = @p0), SendToStatus, TIMESTAMPDIFF(SECOND, SendTime, NOW()) < 5 From Delivery_TransferOutTransaction Where TransactionID = @p0", 30)));

			AddHeader(conn, "Delivery_TransferOutTransactionFront", 31, 2);
			// The same header already sits in the main table, so the move's insert hits a
			// duplicate key.
			AddHeader(conn, "Delivery_TransferOutTransaction", 31, 2);
			Assert.True(Create(conn, 31, out data, out resultText), resultText);
			Assert.False(pRoMiSeManageDeliveryTransferProcess.UpdateSendToDestinationSuccessAtFromShop(conn, ref data, ref resultText));
			Assert.Contains("Duplicate entry", resultText);
			// The working row keeps status 0 and a NULL send time, so the status update did not
			// persist after the failed move.
			Assert.Equal(new[] { "0|NULL" }, Rows(Sql(conn, "Select SendToStatus, SendTime From Delivery_TransferOutTransactionFront Where TransactionID = @p0", 31)));
		}
	}
}
