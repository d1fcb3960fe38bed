/*
 * Defines the fixed binary layouts and integer codes exchanged with devices through native
 * interop. Each struct uses sequential layout with ANSI strings, so the marshaller copies it to or
 * from unmanaged memory field by field in declaration order. ByValTStr fields become fixed inline
 * character buffers, and ByValArray fields become inline arrays sized by SizeConst.
 * T_COMMAND_PARAM is the broad command payload, CONFIGPARAM is a 64-byte all-byte settings block,
 * and the smaller structs hold fixed lists of numbers and names. The enums name the integer values
 * for commands, results, dispatch modes, card types and download jobs.
 */
using System;
using System.Runtime.InteropServices;

namespace BribeRo
{
	/// <summary>
	/// Field order is the binary layout, with UInt32 aligned to 4 bytes and Int64 to 8 under
	/// default packing, so adding, removing or reordering a field shifts every later offset. An
	/// array field shorter than its SizeConst cannot be marshalled, and a string longer than its
	/// buffer is cut.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct T_COMMAND_PARAM
	{
		public UInt32 ShangZhong_Type;
		public UInt32 MoShi_ID;
		public UInt32 Service_Type;
		public UInt32 JiShi_Type;
		public UInt32 JiShi_Card_ID;
		public UInt32 KeRen_Card_ID;
		public UInt32 BuZhang_Card_ID;
		public UInt32 FuWuYuan_Card_ID;
		public UInt32 VIP_Card_ID;
		/// <summary>
		/// The nine UInt32 fields above end at offset 36, so four padding bytes are inserted and
		/// this first Int64 starts at offset 40.
		/// </summary>
		public Int64 JsJiShi_Card_ID_L;
		public Int64 KeRen_Card_ID_L;
		public Int64 BuZhang_Card_ID_L;
		public Int64 FuWuYuan_Card_ID_L;
		public Int64 VIP_Card_ID_L;
		public Int64 Card_ID_1_L;
		public Int64 Card_ID_2_L;
		public UInt32 New_JiShi_Number;
		public UInt32 JiShi_Number;
		public UInt32 VIP_Number;
		public UInt32 YuanGong_Number;
		/// <summary>
		/// This float sits among UInt32 fields and has the same four-byte size, so the following
		/// offsets keep their 4-byte steps.
		/// </summary>
		public float JiaZhong_Count;
		public UInt32 XiaoFei_Count;
		public UInt32 ShangPin_ID;
		public UInt32 ShangPin_Count;
		public UInt32 FeMale_JiShi_Count;
		public UInt32 Male_JiShi_Count;
		public UInt32 Any_JiShi_Count;
		public UInt32 Options;
		public UInt32 JiShiScore;
		public UInt32 ResultCode;
		public UInt32 ParamRoomStatus;
		public UInt32 ParamJiShiStatus;
		public UInt32 ParamShouPaiStatus;
		/// <summary>
		/// Two groups of five UInt32 date parts follow, and each part takes a full four bytes.
		/// </summary>
		public UInt32 Year1;
		public UInt32 Month1;
		public UInt32 Day1;
		public UInt32 Hour1;
		public UInt32 Minute1;
		public UInt32 Year2;
		public UInt32 Month2;
		public UInt32 Day2;
		public UInt32 Hour2;
		public UInt32 Minute2;

		/// <summary>
		/// An ANSI ByValTStr reserves SizeConst bytes inline and always writes a terminating null,
		/// so at most SizeConst minus 1 characters survive, 31 here, and longer text is truncated.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String BedNumber;
		/// <summary>
		/// Twelve bytes hold at most 11 characters plus the terminator, so a twelfth character is
		/// dropped.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
		public String PhoneNumber;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public String RoomNumber;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String Password;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String KenRenShouPai;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String YuanGongPassword;

		/// <summary>
		/// These are 150 raw bytes with no string handling; they end at offset 558, so two padding
		/// bytes come before the UInt32 array at 560.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 150)]
		public Byte[] RoomNumbers;
		/// <summary>
		/// Each 30-slot UInt32 array takes 120 bytes inline, so the eight consecutive ones take 960
		/// bytes together.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.U4)]
		public UInt32[] ShangPin_IDs;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.U4)]
		public UInt32[] ShangPin_Counts;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.U4)]
		public UInt32[] JiShi_Numbers;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.U4)]
		public UInt32[] JiShi_Sex;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.U4)]
		public UInt32[] Sevice_Types1;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.U4)]
		public UInt32[] Sevice_Types2;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.U4)]
		public UInt32[] FeMale_JiShi_Counts;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.U4)]
		public UInt32[] Male_JiShi_Counts;
		/// <summary>
		/// The R4 subtype is four bytes, matching a float, so the 30 values occupy 120 bytes.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.R4)]
		public float[] JiaZhong_Counts;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.U4)]
		public UInt32[] JiShi_Types;

		/// <summary>
		/// Elements are Int64 and the subtype is I8, so each card ID keeps its 8 bytes and this
		/// block spans 240 bytes.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30, ArraySubType = UnmanagedType.I8)]
		public Int64[] Card_IDs;
		/// <summary>
		/// This list has 20 slots (80 bytes) instead of 30 and closes the struct.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.U4)]
		public UInt32[] MoShi_IDs;
	}

	/// <summary>
	/// Every field is a byte or a byte array, so no alignment padding occurs and the block is
	/// exactly 64 bytes: 12 bytes of ID, reserved and two 4-byte numbers, 13 single settings, two
	/// 10-byte lists, 12 more settings and 7 trailing bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct CONFIGPARAM
	{
		public Byte EquID;//设备ID号
		/// <summary>
		/// The three bytes round the one-byte ID up to four, so RoomNumber starts at offset 4.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U1)]
		public Byte[] Rev;//保留
		/// <summary>
		/// RoomNumber and AreaNumber are raw byte arrays, not strings, so no terminator is added
		/// and all four bytes carry data.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public Byte[] RoomNumber;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public Byte[] AreaNumber;
		public Byte WorkMode;				//工作模式
		public Byte KeRenCard;			//客人卡对接方式
		public Byte Menu1;						//按键1功能（淋浴屏使用）
		public Byte Menu2;						//按键2功能（淋浴屏使用）
		public Byte NeedKeRenInfo1;	//客人信息需额外录入的内容（足疗/技师必要信息）
		public Byte NeedKeRenInfo2;	//客人信息需额外录入的内容（保留位）
		public Byte NeedKeRenInfo3;	//客人信息需额外录入的内容（保留位）
		public Byte NeedKeRenInfo4;	//客人信息需额外录入的内容（保留位）
		public Byte NeedJiShiType;		//派钟时，需额外确定的技师类别选项
		public Byte ServiceMainCount;	//服务模块子菜单数量
		public Byte ShangPinMainCount; //商品模块子菜单数量
		public Byte ServiceSuportExpand;//服务模块是否支持菜单扩展
		public Byte ShangPinSuportExpand;//商品模块是否支持菜单扩展
		/// <summary>
		/// The two 10-slot lists start at offsets 25 and 35.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10, ArraySubType = UnmanagedType.U1)]
		public Byte[] ServiceSubCount;//服务子类型名称数量列表
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10, ArraySubType = UnmanagedType.U1)]
		public Byte[] ShangPinSubCount;//商品子类型名称数量列表
		public Byte FreeShangPinCount;//免费商品数量
		public Byte JiShiTypeCount; //技师类型数量
		public Byte Mute;		//静音
		public Byte VipCheckNeedPassword;//Vip验卡是否需要输入验证码
		public Byte VipBillNeedPassword;//Vip下单是否需要输入验证码
		public Byte CancelWorkNeedBuZhang;//台位下班是否需要验证卡信息
		public Byte UIType;		//不同界面类型
		public Byte ShowFloor;		//显示楼层
		public Byte VipCheckSuportPhoneAndCardNum;	//Vip验卡支持手机号与VIP卡输入
		public Byte VipBillSuportPhoneAndCardNum; //VIP下单支持手机号与VIP卡输入
		public Byte ShowRoomNumberOrTime;			//叫钟提示类型
		public Byte ShangZhongShowShangZhongType;//上钟提示类型
		/// <summary>
		/// Seven bytes starting at offset 57 bring the total to 64.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7, ArraySubType = UnmanagedType.U1)]
		public Byte[] Revlast;
	}

	/// <summary>
	/// Two 10-slot UInt32 arrays placed back to back make an 80-byte block.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct T_COMMAND_PARAM_JI_SHI
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10, ArraySubType = UnmanagedType.U4)]
		public UInt32[] JiShi_Number;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10, ArraySubType = UnmanagedType.U4)]
		public UInt32[] JiShi_Sex;
	}

	/// <summary>
	/// Two 20-slot UInt32 arrays of 80 bytes each are followed by 20 names of 20 bytes each, 560
	/// bytes in total.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct T_COMMAND_PARAM_SHANG_PIN
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.U4)]
		public UInt32[] ShangPin_ID;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.U4)]
		public UInt32[] ShangPin_Count;

		/// <summary>
		/// ArraySubType Struct embeds each name struct by value, so the names take 400 bytes inline
		/// instead of being pointers.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.Struct)]
		public ShangPin_Name_Struct[] ShangPin_Name_Array;
	}

	/// <summary>
	/// Without a StructLayout attribute a C# struct still defaults to sequential ANSI layout, so
	/// this marshals as one 20-byte buffer holding up to 19 characters.
	/// </summary>
	public struct ShangPin_Name_Struct
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
		public String ShangPin_name;
	}

	/// <summary>
	/// Three arrays of 20 inline structs with 8-, 4- and 4-byte string buffers give 160 + 80 + 80 =
	/// 320 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct T_COMMAND_PARAM_KE_REN
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.Struct)]
		public T_COMMAND_PARAM_KE_REN_ShouPai_Number_Struct[] ShouPai_Number_Array;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.Struct)]
		public T_COMMAND_PARAM_KE_REN_Room_Number_Struct[] Room_Number_Array;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.Struct)]
		public T_COMMAND_PARAM_KE_REN_Bed_Number_Struct[] Bed_Number_Array;
	}

	/// <summary>
	/// An 8-byte buffer leaves room for at most 7 characters.
	/// </summary>
	public struct T_COMMAND_PARAM_KE_REN_ShouPai_Number_Struct
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
		public String ShouPai_Number;
	}

	/// <summary>
	/// Four bytes leave room for three characters and the terminator, so a four-character value is
	/// truncated.
	/// </summary>
	public struct T_COMMAND_PARAM_KE_REN_Room_Number_Struct
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
		public String Room_Number;
	}

	public struct T_COMMAND_PARAM_KE_REN_Bed_Number_Struct
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
		public String Bed_Number;
	}

	/// <summary>
	/// Only StartConfig has an explicit value, so the rest count up from it: EndConfig 1, Success
	/// 2, Failed 3, Timeout 4, DataWrong 5, Info 6. Inserting a member in the middle renumbers
	/// everything after it.
	/// </summary>
	public enum return_Type : int
	{
		StartConfig=0,//开始配置
		EndConfig,//结束配置
		Success,//成功
		Failed,//失败
		Timeout,//超时
		DataWrong,//数据异常
		Info//提示信息
	}

	/// <summary>
	/// Every value is an explicit hex code, so member order is free but values must stay unique.
	/// Some codes are unassigned, such as 0x16 and 0x2A to 0x2E, and only the values from 0x81
	/// upward have the high bit set.
	/// </summary>
	public enum Command_Type : int
	{
		COMMAND_QI_ZHONG = 0x01,
		COMMAND_JIA_ZHONG = 0x02,
		COMMAND_CHU_ZHONG = 0x03,
		COMMAND_CHANGE_JI_SHI = 0x04,
		COMMAND_SERVICE = 0x05,//玩法请求
		COMMAND_TIS = 0x06,
		COMMAND_SALE = 0x07,
		COMMAND_CLEAN = 0x08,// 清洁请求
		COMMAND_OPEN_ROOM = 0x09,//开房
		COMMAND_CHECK_ROOM_STATUS = 0x0A,
		COMMAND_CHECK_PAI_GONG_JI_SHI = 0x0B,//派工请求
		COMMAND_CHECK_BOOK_JI_SHI = 0x0C,//选钟请求
		COMMAND_CHECK_JI_SHI_ZHONG_COUNT = 0x0D,
		COMMAND_XUAN_MEI = 0x0E,//召美容师
		COMMAND_JI_SHI_FAN_TAN = 0x0F,
		COMMAND_CHECK_XIA_ZHONG = 0X10,//下钟请求
		COMMAND_BUZHANG_SET_LUN_ZHONG = 0x11,
		COMMAND_BUZHANG_SET_DIAN_ZHONG = 0x12,//点钟请求
		COMMAND_BUZHANG_SET_XUAN_ZHONG = 0x13,//选钟请求
		COMMAND_BUZHANG_SET_CALL_ZHONG = 0x14,//召唤(叫钟)请求
		COMMAND_BUZHANG_SET_CHE_ZHONG = 0x15,//撤铃（取消派工)请求
		COMMAND_BUZHANG_TUI_JI_SHI = 0X17,//退技师请求
		COMMAND_BUZHANG_TUI_SHANG_PIN = 0X18,//退商品请求
		COMMAND_BUZHANG_SALE = 0x19,//营销请求
		COMMAND_BUZHANG_GIFT = 0x1A,//赠送请求
		COMMAND_BUZHANG_CHECK_JI_SHI = 0x1B,
		COMMAND_BUZHANG_CHECK_PAI_ZHONG = 0x1C,
		COMMAND_BUZHANG_CHECK_BILL = 0x1D,//台位账单
		COMMAND_BUZHANG_CHECK_VIP_CARD = 0x1E,
		COMMAND_CANCEL_BOOK_JI_SHI = 0x1F,//取消选钟
		COMMAND_CHECKOUT_ROOM = 0x20,
		COMMAND_CHECK_ORDER_SHANG_PIN = 0x21,
		COMMAND_JI_SHI_SCORE = 0x22,
		COMMAND_BUZHANG_CHANGE_ROOM = 0x23,
		COMMAND_BUZHANG_CHECKOUT = 0x24,
		COMMAND_BUZHANG_CHANGE_MODE = 0x25,
		COMMAND_BUZHANG_CHANGE_JI_SHI = 0X26,
		COMMAND_KAO_QIN = 0x27,
		COMMAND_NOTIFY_CHECKOUT = 0X28,
		COMMAND_NOTIFY_VIP_CHECKOUT = 0X29,
		COMMAND_JI_SHI_REFUSE_BOOK = 0x2f,
		COMMAND_CHECK_ROOM_IP = 0x30,
		COMMAND_CHECK_CARD_TYPE = 0x31,
		COMMAND_CHECK_CLIENT_GROUP = 0x32,
		//以下命令通过钟机发送到服务器
		COMMAND_BUZHANG_CHU_ZHONG = 0x3A,
		COMMAND_CANCEL_PAI_GONG = 0x3B,
		COMMAND_JI_SHI_CHANGE_ROOM = 0X3C,
		COMMAND_PING = 0x40,

		//新客显能力
		COMMAND_CHU_ZHONG_NEW_IF8 =	0x41,
		COMMAND_CHECK_PAI_GONG_JI_SHI_NEW_IF8 = 0x42,

		//以下命令通过服务器发送到钟机

		COMMAND_INIT_EQU = 0x81,//初始化
		COMMAND_DOWNLOAD_EQU_PARAM = 0x82,//配置参数
		COMMAND_READ_EQU_PARAM = 0x83,//获取设备配置信息
		COMMAND_UPDATE_TIME = 0x84,
		COMMAND_DOWNLOAD_FREE_SHANG_PIN = 0x85,
		COMMAND_DOWNLOAD_JISHI_TYPE = 0x86,
		COMMAND_DOWNLOAD_MOSHI_MAIN = 0x87,
		COMMAND_DOWNLOAD_MOSHI_SUB = 0x88,
		COMMAND_DOWNLOAD_SHANG_PIN_MAIN = 0x89,
		COMMAND_DOWNLOAD_SHANG_PIN_SUB = 0x8A,
		COMMAND_DOWNLOAD_EQU_WELCOME = 0x8B,
		COMMAND_DOWNLOAD_EQU_PROPOSAL = 0x8C,
		COMMAND_DOWNLOAD_BOOK_ATTENTION = 0x8D,
		COMMAND_DOWNLOAD_ROOM_NAME = 0x8E,
		COMMAND_DOWNLOAD_SHORTCUR = 0x8F,
		COMMAND_DOWNLOAD_JISHI_LEVEL = 0x90,


		/// <summary>
		/// The codes jump from 0x90 to 0x98, leaving 0x91 to 0x97 unassigned.
		/// </summary>
		COMMAND_SEND_TEXT = 0x98,
		COMMAND_SEND_SOUND = 0x99,

	}
	/// <summary>
	/// Implicit numbering runs from 0 to 12, so these values do not line up with Command_Type:
	/// IF8DLParam is 1, while Command_Type 1 is COMMAND_QI_ZHONG.
	/// </summary>
	public enum Config_Command_Type : int
	{
		IF8Info = 0,
		IF8DLParam,
		IF8DLWelcom,
		IF8DLPoPosal,
		IF8DLMoShiMain,
		IF8DLMoShiSub,
		IF8DLShangPinMain,
		IF8DLShangPinSub,
		IF8DLJiShiType ,
		IF8DLJiShiLevel ,
		IF8DLService,
		IF8DLFreeShangPin,
		IF8DLRoomName,
	}

	/// <summary>
	/// Values start at 1, so a default-initialised field of this type (0) holds no named member.
	/// </summary>
	public enum ZENRARENBellDeviceManufacturerEnum
	{
		ZENRARENBellDevice_MelbeTo		=	1,
		ZENRARENBellDevice_SelvoDor			=	2,
		ChongQingZKDianZiKeJi			=	3,
	}

	/// <summary>
	/// Values 1 to 5 and 6 to 10 form two separate runs, and 0 is unnamed.
	/// </summary>
	public enum ZENRARENDispatchingTechnicianTypeEnum
	{
		DISP_TYPE_PAI_ZHONG = 1,
		DISP_TYPE_DIAN_ZHONG= 2,
		DISP_TYPE_XUAN_ZHONG = 3,
		DISP_TYPE_CALL_ZHONG = 4,
		DISP_TYPE_CANCEL_ZHONG = 5,
		// 钟机请求携带的派钟方式：任选/男/女技师为选钟，Not 为取消派钟，All 为按人数排钟
		HaveDispatchingTechnician = 6,
		MaleDispatchingTechnician = 7,
		FemaleDispatchingTechnician = 8,
		NotDispatchingTechnician = 9,
		AllDispatchingTechnician = 10,
	}

	/*
		钟机错误枚举
		2013/11/20
	*/
	public enum ZENRARENBellDeviceErrorCode
	{
		/// <summary>
		/// Success is 0, so a default-initialised value of this enum reads as success.
		/// </summary>
		ZENRARENBellDeviceErrorCode_Success = 0,//成功
		ZENRARENBellDeviceErrorCode_Timeout = 1,//超时
	}
	public enum ZENRARENClockTypeEnum
	{
		CLOCK_TYPE_SHANG_ZHONG = 1,
		CLOCK_TYPE_JIA_ZHONG = 2,
		CLOCK_TYPE_XIA_ZHONG = 3,
	}
	/// <summary>
	/// CARD_TYPE_UNKNOW is 5 and VIP is 6, so a known card type cannot be tested with a range check
	/// such as value &lt;= 4.
	/// </summary>
	public enum ZENRARENCardTypeEnum
	{
		CARD_TYPE_BU_ZHANG = 1,		//台位
		CARD_TYPE_JI_SHI = 2,			//技师
		CARD_TYPE_KE_REN = 3,			//客人
		CARD_TYPE_FU_WU_YUAN = 4,	//服务员
		CARD_TYPE_UNKNOW = 5,		//未知
		CARD_TYPE_VIP = 6,			//VIP
	}
	/// <summary>
	/// After the explicit 1, the members count up to Download_Term_Custom = 9. Download_All_Data
	/// stands apart at 0xFF (255), and a new member placed before it would take 10.
	/// </summary>
	public enum ZENRARENBellDownLoadDataType
	{
		Download_Device_Process = 0,//格式化钟机
		Download_Server_Data = 1,//格式化服务器
		Download_Server_Type,//下载服务器类型
		Download_Technician_Data,//下载技师数据
		Download_Goods_Data,//下载商品数据
		Download_Room_Data,//下载房间数据
		Download_Subentry_Data,//下载分项数据
		Download_LocalDevice_Setting,//下载钟表设置信息
		Download_Function_Custom,//自定义功能按键
		Download_Term_Custom,//自定义术语
		Download_All_Data = 0xFF
	}
}
