namespace VeltaVia.Views.BackgroundViews.FrontManagement.FrontSettings
{
    /// <summary>
    /// 前台模式（保存在配置项 FrontEndKey 中的序号；未设置时按 0 即普通前台）
    /// </summary>
    public enum FrontEndState
    {
        Common = 0,     // 普通前台
        FoodCourt = 1,  // 美食广场（台桌）前台
        TouchFront = 2  // 触摸前台
    }
}
