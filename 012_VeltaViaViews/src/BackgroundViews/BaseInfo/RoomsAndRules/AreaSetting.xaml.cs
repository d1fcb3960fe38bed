/*
 * Lists the room areas in a grid and lets the user add, edit, refresh or delete them. LoadData
 * pulls the full list from RoomInfoManager into AreaDataLists, and every successful change ends
 * with another LoadData. Add and edit open AreaSettingEdit as a modal dialog and reload only when
 * its m_refresh flag comes back true. Delete asks for confirmation and runs two dependency checks
 * on the area's pk. Only then does it remove the area locally, push the removal to the web service
 * by number and write an operator log entry.
 */
#define __DEBUG__
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using QuaviNex.Log;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules
{
    /// <summary>
    /// 区域设置页面
    /// </summary>
    public partial class AreaSetting : WindowBase
    {
        /// <summary>
        /// 初始化数据：表格在数据加载前绑定一个空列表
        /// </summary>
        private void InitializeData()
        {
            // Starts with an empty list so the field is never null before the first LoadData; the
            // constructor runs this before InitializeComponent.
            _AreaDataLists = new List<base_room_area>();
        }

        #region 属性
        List<base_room_area> _AreaDataLists;
        /// <summary>
        /// 大区数据
        /// </summary>
        public List<base_room_area> AreaDataLists
        {
            get { return _AreaDataLists; }
            set
            {
                _AreaDataLists = value;
                // Assigning through the property rather than the field is what calls
                // OnPropertyChanged with this name. LoadData relies on that, since it replaces the
                // whole list instead of changing items in it.
                OnPropertyChanged("AreaDataLists");
            }
        }
        #endregion

        #region 构造函数
        public AreaSetting()
        {
            // Order matters here: the list exists before the components are built, and the real
            // data is fetched later by the Loaded handler, not in the constructor.
            InitializeData();
            InitializeComponent();
        }
        #endregion
        #region 窗口Loaded事件
        private void winAreaSetting_Loaded(object sender, RoutedEventArgs e)
        {
            this.LoadData();
        }
        #endregion

        #region 加载数据
        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            try
            {
                // On success the whole list is swapped for a new one. If the call throws,
                // AreaDataLists keeps its previous contents (the empty list on first load) and the
                // error is only logged, with no message to the user.
                this.AreaDataLists = RoomInfoManager.Instance.GetRoomAreaModelList();
            }
            catch (Exception ex)
            {
                // Uses the inner exception's message when there is one, otherwise the outer one;
                // the full exception is still passed to the log.
                string _ex = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(AreaSetting), "加载[区域设置]报错，报错信息：" + _ex, ex);
            }
        }
        #endregion

        #region 新增
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // A fresh dialog with m_RoomAreaModel left null opens in new-record mode.
            AreaSettingEdit win = new AreaSettingEdit();
            win.Owner = this;
            // ShowDialog blocks until the dialog closes, so m_refresh is read only afterwards. It
            // is true once any save in that dialog succeeded.
            win.ShowDialog();
            //刷新
            if (win.m_refresh)
            {
                this.LoadData();
            }
        }
        #endregion

        #region 修改
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            //当前选中哪一行
            base_room_area model = this.dataGridData.SelectedItem as base_room_area;
            // With no row selected, or an item of another type, the cast yields null and the user
            // is only asked to pick a row.
            if (model == null)
            {
                MessageBoxHelper.ShowMessageDialog("请选择要维护的数据。", "系统提示");
            }
            else
            {
                AreaSettingEdit win = new AreaSettingEdit();
                // Passing the selected instance puts the dialog in edit mode. The dialog writes
                // the edited number and name back into this same object.
                win.m_RoomAreaModel = model;
                win.Owner = this;
                win.ShowDialog();
                //刷新
                if (win.m_refresh)
                {
                    this.LoadData();
                }
            }
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            //当前选中哪一行
            base_room_area model = this.dataGridData.SelectedItem as base_room_area;
            if (model == null)
            {
                MessageBoxHelper.ShowMessageDialog("请选择要维护的数据。", "系统提示");
            }
            else
            {
                //提示
                bool bRet = MessageBoxHelper.ShowConfirmDialog("确认要删除该条数据吗？", "系统提示");
                // Cancelling the confirmation leaves everything untouched.
                if (!bRet)
                {
                    return;
                }
                //验证是否有电子大区下有网络单元
                List<base_room_Info> czzlList = RoomInfoManager.Instance.getCzzlLBListByAreaPK(model.pk);
                // Deletion is refused while any unit is linked to this area's pk. A null or empty
                // result lets it go on to the next check.
                if (czzlList != null && czzlList.Count > 0)
                {
                    MessageBoxHelper.ShowMessageDialog("无法删除，该电子大区下已经有网络单元。请先去电子大区下，删除该电子大区下的所有网络单元，然后再来此处删除。", "系统提示");
                    return;
                }
                //验证是否有电子大区下的区域大区下有呼叫器
                List<base_hand_info> handList = HandManager.Instance.GetAreaHandInfoModelList(model.pk);
                // Second guard: any hand device found under the area's pk also blocks deletion.
                // This check is reached only after the unit check has passed.
                if (handList != null && handList.Count > 0)
                {
                    MessageBoxHelper.ShowMessageDialog("无法删除，该电子大区下已经有包间呼叫器。请先去电子大区下的区域大区中，删除该区域大区下的所有包间终端，然后再来此处删除。", "系统提示");
                    return;
                }
                //执行删除
                bool _bRet = RoomInfoManager.Instance.DeleteRoomArea(model.pk);
                // The web service removal, success message, log entry and reload all run only when
                // the local delete returns true. A false result shows nothing and leaves the grid
                // as it was.
                if (_bRet)
                {
                    //同步到云端
                    WebServiceManager.Instance.DeleteArea(model.v_no);
                    MessageBoxHelper.ShowMessageDialog("删除成功。", "系统提示");
                    //添加日志
                    string _StrDBInfo = string.Format("操作员:{0}({1}),删除数据,电子大区编号:{2},电子大区名称:{3}", 
                        PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                        model.v_name,model.v_no);
                    // Records the current user's name and number with the area's fields, under the
                    // 系统设置 category.
                    SystemLogger.InsertLoggerToSystem("系统设置", _StrDBInfo, 0);
                    this.LoadData();
                }
            }
        }
        #endregion

        #region 刷新
        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnESC_Click(object sender, RoutedEventArgs e)
        {
            this.LoadData();
        }
        #endregion
        #region 表格双击事件
        private void dataGridData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Reuses the edit handler, which never reads its sender or event args, so null is
            // passed for both.
            this.btnModify_Click(null, null);
        }
        #endregion
    }
}
