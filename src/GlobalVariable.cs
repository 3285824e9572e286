/*
 * Holds one shared database helper that the transfer process passes to its SQL helpers.
 */
using POSMySQL.POSControl;

namespace POSManageDataDeliveryTransfer
{
	internal static class GlobalVariable
	{
		public static CDBUtil manageDBUtil = new CDBUtil();
	}
}
