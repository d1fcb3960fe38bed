/*
 * Lets a user review the per-area print settings of goods types and choose whether the salesman's
 * name and number are printed. Loading reads the salesman flag into its checkbox, then rebuilds
 * the area list and selects either the first area or the one chosen before. Selecting an area
 * reloads the goods-type grid, marking each type with its stored print setting for that area. The
 * field previousAreaInfoModel carries the chosen area across reloads and is matched by pk, because
 * every reload creates new area objects. Double-clicking a type opens a modal editor for that area
 * and type, after which the whole list is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Controls.ListBoxs;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockPrint;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure;
using StaticVariables = VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting
{
    /// <summary>
    /// GoodTypePrintWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GoodTypePrintWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Backing fields for the bound properties below; each setter stores the value and raises
        /// OnPropertyChanged with the property name.
        /// </summary>
        private List<RoomAreaInfoModel> areaInfoModelList;
        private RoomAreaInfoModel selectAreaInfoModel;
        private List<GoodTypeInfoModel> goodTypeInfoList;
        /// <summary>
        /// 上一次选中的区域
        /// </summary>
        private RoomAreaInfoModel previousAreaInfoModel;

        public GoodTypePrintWindow()
        {
            // The lists are created before InitializeComponent, so they are non-null when the load
            // handler clears and fills them. The previous area starts null, so the first load
            // selects the first area.
            AreaInfoModelList = new List<RoomAreaInfoModel>();
            GoodTypeInfoList = new List<GoodTypeInfoModel>();
            previousAreaInfoModel = null;
            InitializeComponent();
        }
        /// <summary>
        /// 当前区域列表
        /// </summary>
        public List<RoomAreaInfoModel> AreaInfoModelList { get { return areaInfoModelList; } set { areaInfoModelList = value; OnPropertyChanged("AreaInfoModelList"); } }

        /// <summary>
        /// 选中的区域
        /// </summary>
        public RoomAreaInfoModel SelectAreaInfoModel { get { return selectAreaInfoModel; } set { selectAreaInfoModel = value; OnPropertyChanged("SelectAreaInfoModel"); } }

        /// <summary>
        /// 商品类型列表
        /// </summary>
        public List<GoodTypeInfoModel> GoodTypeInfoList
        {
            get { return goodTypeInfoList; }
            set { goodTypeInfoList = value; OnPropertyChanged("GoodTypeInfoList"); }
        }

        #region 页面初始化加载

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //打印员工姓名
            var is_salesmanName = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_salesman_name_no_print);

            if (is_salesmanName != null)
            {
                // Any stored value other than IS_TRUE unchecks the box. A null value leaves the
                // checkbox as the XAML sets it.
                cbPrintSalesmanNameAndNo.IsChecked = (is_salesmanName==StringFlagLegend.IS_TRUE?true:false) ;
            }
            LoadAreaInfo();
        }

        /// <summary>
        /// 加载区域信息
        /// </summary>
        private void LoadAreaInfo()
        {
            try
            {
                //加载区域信息
                AreaInfoModelList.Clear();
                // The area list was cleared in place above and is refilled here, so its setter and
                // change notification are not triggered. Every reload builds fresh
                // RoomAreaInfoModel objects, all unselected.
                var resultList = RoomInfoManager.Instance.GetRoomAreaModelList();
                // With no areas the list stays empty, the selection handler is not called, and the
                // goods-type grid keeps whatever it showed before.
                if (resultList != null && resultList.Count > 0)
                {
                    RoomAreaInfoModel item = null;
                    foreach (var row in resultList)
                    {
                        item = new RoomAreaInfoModel();
                        item.RoomArea = row;
                        item.IsSelect = false;
                        AreaInfoModelList.Add(item);
                    }
                    {
                        if (AreaInfoModelList != null && AreaInfoModelList.Count > 0)
                        {
                            // The first load selects the first area. Later reloads pick the new
                            // object whose pk matches the area chosen before, e.g. previous pk 5
                            // maps to the rebuilt item with pk 5. Either way the selection handler
                            // is then called directly with null arguments to load the types.
                            if (previousAreaInfoModel == null)
                            {
                                AreaInfoModelList.FirstOrDefault().IsSelect = true;
                                SelectAreaInfoModel = AreaInfoModelList.FirstOrDefault();
                            }
                            else
                            {
                                var temp = AreaInfoModelList.FirstOrDefault(c => c.RoomArea.pk == previousAreaInfoModel.RoomArea.pk);
                                SelectAreaInfoModel = temp;
                                SelectAreaInfoModel.IsSelect = true;
                            }
                            //加载类型
                            listBoxRoomState_SelectionChanged(null, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when present. The exception is logged
                // and not rethrown, so the window stays open with whatever had loaded.
                string errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;

                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "错误信息：" + errMsg, ex);
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 区域选中行改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBoxRoomState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clears the mark on the previously chosen area, finding it by pk because after a
            // reload previousAreaInfoModel may be an object no longer in the list. Items.Refresh
            // redraws the list so the cleared mark shows.
            if (previousAreaInfoModel != null)
            {
                var lastSelectAreaInfoModel = AreaInfoModelList.FirstOrDefault(c => c.RoomArea.pk == previousAreaInfoModel.RoomArea.pk);
                if (lastSelectAreaInfoModel != null)
                {
                    lastSelectAreaInfoModel.IsSelect = false;
                    listBoxRoomState.Items.Refresh();

                }
            }
            // A null selection falls back to the previous area, so the grid keeps showing an area
            // instead of emptying.
            if (SelectAreaInfoModel == null)
            {
                SelectAreaInfoModel = previousAreaInfoModel;
            }

            if (SelectAreaInfoModel != null)
            {
                SelectAreaInfoModel.IsSelect = true;
                // Recorded before the types load, because the lookup below uses
                // previousAreaInfoModel's pk as the area key.
                previousAreaInfoModel = SelectAreaInfoModel;
                // The old list is cleared, and a new list is assigned at the end through the
                // setter, which raises the change notification for the grid.
                GoodTypeInfoList.Clear();
                var goodTypelist = new List<GoodTypeInfoModel>();
                var result = GoodsManagement.Instance.GetGoodTypeModelList(1);
                if (result != null && result.Count > 0)
                {
                    GoodTypeInfoModel item = null;
                    foreach (var row in result)
                    {
                        item = new GoodTypeInfoModel();
                        item.GoodTypeModel = row;

                        //查询出区域下该类型的信息
                        var goodTypePrintModel = GoodTypePrintManagement.Instance.GetGoodTypePrint(previousAreaInfoModel.RoomArea.pk, row.pk);
                        // The print setting is looked up by (area pk, type pk). When none is
                        // stored, the item keeps no print model and IsPrint keeps its default.
                        // Otherwise i_is_print 1 shows √ and any other value shows ×.
                        if (goodTypePrintModel != null)
                        {
                            item.GoodTypePrintModel = goodTypePrintModel;
                            item.IsPrint = goodTypePrintModel.i_is_print == 1 ? "√" : "×";
                        }

                        goodTypelist.Add(item);
                    }
                }

                GoodTypeInfoList = goodTypelist;
            }
        }

        /// <summary>
        /// 保存事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //是否打印员工姓名
            string str_salesmanName = cbPrintSalesmanNameAndNo.IsChecked.GetValueOrDefault()? StaticVariables.StringFlagLegend.IS_TRUE : StaticVariables.StringFlagLegend.IS_FALSE;

            // Only the salesman flag is written here; this handler saves none of the grid's
            // per-type values, and the window closes right after.
            ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_salesman_name_no_print, str_salesmanName);

            this.Close();
        }

        /// <summary>
        /// 双击打开设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxDataGridGoodTypePrint_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var goodTypeModel = tzxDataGridGoodTypePrint.SelectedItem as GoodTypeInfoModel;
            // With no row selected nothing opens, but the list is still reloaded below.
            if (goodTypeModel != null)
            {
                ClockGoodsPrintSetting clockGoodsPrintSetting = new ClockGoodsPrintSetting();
                clockGoodsPrintSetting.GoodTypeModel = goodTypeModel;
                clockGoodsPrintSetting.settingType = ClockGoodsPrintSetting.SettingType.setGoodType;
                clockGoodsPrintSetting.SelectAreaInfoModel = this.SelectAreaInfoModel;
                clockGoodsPrintSetting.Owner = this;
                // ShowDialog blocks until the editor closes, so the reload below runs only
                // afterwards and re-reads the stored settings.
                clockGoodsPrintSetting.ShowDialog();
            }
            // Reloading keeps the current area selected through previousAreaInfoModel and rebuilds
            // the grid for it.
            this.LoadAreaInfo();
        }

        #endregion

    }
}
