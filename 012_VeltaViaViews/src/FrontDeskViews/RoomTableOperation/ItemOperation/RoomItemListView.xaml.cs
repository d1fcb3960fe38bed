/*
 * States of the item list panel: folded away at 0, expanded at 1, and VideClosed at 2 during
 * playback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Timers;


using ElmeVia;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    public enum ViewState
    {
        ViewHide = 0, /// 0收起界面的状态
        ViewShow = 1, /// 1展开界面的状态
        VideClosed = 2  /// 2播放时的状态
    }
}
