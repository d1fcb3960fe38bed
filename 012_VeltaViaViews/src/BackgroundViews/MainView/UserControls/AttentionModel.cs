namespace VeltaVia.Views.BackgroundViews.MainView.UserControls
{
    /// <summary>
    /// 关注栏的一项提醒：分组、提示文字和未读数
    /// </summary>
    public class AttentionModel
    {
        /// <summary>提醒编号，点击时按它打开对应的窗口</summary>
        public int Modelid { get; set; }

        public int ChildCount { get; set; }

        /// <summary>提示文字</summary>
        public string FunTips { get; set; }

        /// <summary>图标路径</summary>
        public string FunIco { get; set; }

        /// <summary>未读数</summary>
        public int NoReadMsgCount { get; set; }

        /// <summary>分组名称（信息提醒、统计分析）</summary>
        public string GroupName { get; set; }
    }
}
