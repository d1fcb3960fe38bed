namespace VeltaVia.Views.FrontDeskViews
{
    //桌台的状态
    public enum RoomTableState
    {
        TableStateKongXian = 0,   /// 桌台状态正常 0空闲
		TableStateZaiZhu = 1,     /// 桌台状态 1在住
		/// <summary>
		/// Value 2 is skipped, so casting 2 yields an unnamed state.
		/// </summary>
		TableStateTuiKe = 3,      /// 3退客
		TableStateYuDing = 4,     /// 4预定
		TableStateWeiXiu = 5,     /// 5维修
		TableStateSuoding = 6     /// 6锁定
    }
}
