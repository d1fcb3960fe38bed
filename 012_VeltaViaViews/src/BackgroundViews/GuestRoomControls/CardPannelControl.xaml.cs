/*
 * Renders a titled card of numbered buttons, one per ModuleItem in the ModuleControl model, and
 * forwards a button click to ModuleClickEvent once the item's function code passes the authority
 * check. The buttons are built once in the Loaded handler from whatever ModuleModel holds at that
 * moment, so the model and the click delegate must be assigned before the control loads.
 * ModuleControl and ModuleItem are plain models that raise PropertyChanged from each setter for
 * XAML bindings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using FenteTia.Controls.Buttons;
using QuaviNex.Common;
using System.Windows.Media.Imaging;
using FenteTia.Modules;

namespace VeltaVia.Views.BackgroundViews.GuestRoomControls
{
    /// <summary>
    /// CardPannelControl.xaml 的交互逻辑
    /// </summary>
    public partial class CardPannelControl : UserControl, INotifyPropertyChanged
    {
        public delegate void ModuleClickHandle(ModuleItem moduleItem);
        /// <summary>
        /// Public delegate field rather than an event: a parent assigns it directly, and while it
        /// is null, clicks do nothing.
        /// </summary>
        public ModuleClickHandle ModuleClickEvent;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        ModuleControl _ModuleModel;
        public ModuleControl ModuleModel
        {
            get { return _ModuleModel; }
            set { _ModuleModel = value; OnPropertyChanged("ModuleModel"); }
        }

        public CardPannelControl()
        {
            _ModuleModel = new ModuleControl();
            InitializeComponent();
            // Binds the XAML against the control itself, so binding paths start from properties
            // such as ModuleModel.
            this.DataContext = this;
            // Buttons are created on Loaded rather than here because ModuleModel is assigned after
            // construction, as ModuleControlPanel does.
            this.Loaded += ModuleControl_Loaded;
        }

        void ModuleControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no model or no items, the card keeps its XAML defaults and no title is set;
                // a null ModuleItems list throws on Count and ends in the catch below.
                if (ModuleModel == null || ModuleModel.ModuleItems.Count == 0)
                {
                    return;
                }

                this.txtModuleTitle.Text = ModuleModel.ModuleTitle;

                // The width is pinned by setting min and max equal: five or more items give a
                // 520-wide card, and one to four give 280.
                if (ModuleModel.ModuleItems.Count > 4)
                {
                    this.MaxWidth = 520;
                    this.MinWidth = 520;
                }
                else
                {
                    this.MaxWidth = 280;
                    this.MinWidth = 280;
                }

                // Numbering is 1-based and follows list order, so the third item titled X shows as
                // "3、X".
                int iCount = 1;
                foreach (ModuleItem item in ModuleModel.ModuleItems)
                {
                    ZenrarenLabelButton button = new ZenrarenLabelButton();
                    button.Width = 220;
                    button.Height = 32;
                    button.FontSize = 16;
                    // The item rides on Tag so modulebtn_Click can recover it without a lookup.
                    button.Tag = item;
                    button.Click += modulebtn_Click;
                    button.HorizontalContentAlignment = HorizontalAlignment.Left;
                    button.BorderThickness = new Thickness(0);
                    button.Content = iCount.ToString() + "、" + item.ModuleTitle;
                    this.wpModules.Children.Add(button);
                    iCount++;
                }

            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, while still passing the
                // outer exception to the logger.
                string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "加载模块出错：" + msg, ex);
            }
        }

        void modulebtn_Click(object sender, RoutedEventArgs e)
        {
            ZenrarenLabelButton button = sender as ZenrarenLabelButton;
            if (button == null || button.Tag == null)
            {
                return;
            }
            ModuleItem item = button.Tag as ModuleItem;
            // Conditions short-circuit left to right, so the authority check runs only when a
            // handler is assigned; a failed check drops the click without raising anything.
            if (item != null && ModuleClickEvent != null && Modules.Authority.AuthorityChecker.CheckAuthority(item.ModuleFunctionCode))
            {
                ModuleClickEvent(item);
            }

        }
    }

    /// <summary>
    /// 模块显示
    /// </summary>
    public class ModuleControl : INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #region 模型属性

        string _ModuleTitle;
        public string ModuleTitle
        {
            get { return _ModuleTitle; }
            set { _ModuleTitle = value; OnPropertyChanged("ModuleTitle"); }
        }

        List<ModuleItem> _ModuleItems;
        public List<ModuleItem> ModuleItems
        {
            get { return _ModuleItems; }
            set { _ModuleItems = value; OnPropertyChanged("ModuleItems"); }
        }

        //暂未使用
        System.Windows.Media.Imaging.BitmapSource _ico;
        public System.Windows.Media.Imaging.BitmapSource FunctionIco
        {
            get { return _ico; }
            set { _ico = value; OnPropertyChanged("FunctionIco"); }
        }

        #endregion

        /// <summary>
        /// Starts with an empty, non-null item list, which the Loaded guard treats as nothing to
        /// show.
        /// </summary>
        public ModuleControl()
        {
            _ModuleItems = new List<ModuleItem>();
        }
    }

    /// <summary>
    /// 模块内项信息
    /// </summary>
    public class ModuleItem : INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        string _ModuleTitle;
        public string ModuleTitle
        {
            get { return _ModuleTitle; }
            set { _ModuleTitle = value; OnPropertyChanged("ModuleTitle"); }
        }

        string _ModuleName;
        public string ModuleName
        {
            get { return _ModuleName; }
            set { _ModuleName = value; OnPropertyChanged("ModuleName"); }
        }

        string _ModuleFunctionCode;
        public string ModuleFunctionCode
        {
            get { return _ModuleFunctionCode; }
            set { _ModuleFunctionCode = value; OnPropertyChanged("ModuleFunctionCode"); }
        }
    }
}
