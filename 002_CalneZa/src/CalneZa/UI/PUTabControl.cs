using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace CalneZa.UI
{
    /// <summary>
    /// 可删除标签页的TabControl
    /// </summary>
    public class PUTabControl : TabControl
    {
        public static readonly DependencyProperty DeleteModeProperty = DependencyProperty.Register("DeleteMode",
            typeof(DeleteModes), typeof(PUTabControl), new PropertyMetadata(DeleteModes.Delete));

        public static readonly DependencyProperty BindingItemsProperty = DependencyProperty.Register("BindingItems",
            typeof(ObservableCollection<PUTabItemModel>), typeof(PUTabControl));

        /// <summary>
        /// 标签页被删除（或只触发事件）时通知宿主，NewValue为被删除的PUTabItem
        /// </summary>
        public static readonly RoutedEvent DeleteItemEvent = EventManager.RegisterRoutedEvent("DeleteItem",
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<PUTabItem>), typeof(PUTabControl));

        public DeleteModes DeleteMode
        {
            get => (DeleteModes)GetValue(DeleteModeProperty);
            set => SetValue(DeleteModeProperty, value);
        }

        public ObservableCollection<PUTabItemModel> BindingItems
        {
            get => (ObservableCollection<PUTabItemModel>)GetValue(BindingItemsProperty);
            set => SetValue(BindingItemsProperty, value);
        }

        public event RoutedPropertyChangedEventHandler<PUTabItem> DeleteItem
        {
            add => AddHandler(DeleteItemEvent, value);
            remove => RemoveHandler(DeleteItemEvent, value);
        }

        internal void SwapTabItems(PUTabItem oldItem, PUTabItem newItem)
        {
            RaiseEvent(new RoutedPropertyChangedEventArgs<PUTabItem>(oldItem, newItem, DeleteItemEvent));
        }
    }
}
