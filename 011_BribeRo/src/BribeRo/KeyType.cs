namespace BribeRo
{
	namespace Model
	{
		namespace SelvoDor
		{
			/// <summary>
			/// Numbering starts at 0 in declaration order; this card order differs from
			/// ZENRARENCardTypeEnum, so map between them explicitly.
			/// </summary>
			public enum KeyType
			{
				GuestKey = 0,//客人卡
				ServerKey,//服务员卡
				MinisterKey,//部长卡
				TechnicianKey,//技师卡
				DeviceKey,//设备卡
			}
		}
	}
}
