/*
 * Holds a room's status, order number and order money as strings.
 */
namespace JalvaRex.API.UpdateTableStatus
{
	public class BossRoomStatusInfo
	{
		public string czzlNo { get; set; }

		public string ddMoney { get; set; }

		public string status { get; set; }

		public string ddNo { get; set; }
	}
}
