/*
 * Dialog for a single room area, used both to create and to change one, depending on whether the
 * caller set m_RoomAreaModel before showing it. LoadData fills the number and name boxes. A new
 * record gets a generated number in an editable box, while an existing one shows its own values
 * with the number read-only. Saving validates the input, writes through RoomInfoManager and
 * mirrors the change to the web service. It then logs the operator action and sets m_refresh so
 * the opening window knows to reload.
 */
#define __DEBUG__
using System;
using System.Windows;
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
    /// 区域设置编辑页面
    /// </summary>
    public partial class AreaSettingEdit : WindowBase
    {
        /// <summary>
        /// 初始化数据：新建窗口时不需要刷新
        /// </summary>
        private void InitializeData()
        {
            m_refresh = false;
        }

        #region 成员变量
        /// <summary>
        /// 大区模型
        /// </summary>
        public base_room_area m_RoomAreaModel;
        /// <summary>
        /// 是否需要刷新
        /// </summary>
        public bool m_refresh;
        #endregion
        #region 构造函数
        public AreaSettingEdit()
        {
            InitializeData();
            InitializeComponent();
            // Null means new-record mode. A caller that edits must assign the model after
            // construction and before Loaded fires, because LoadData reads it then.
            m_RoomAreaModel = null;
            m_refresh = false;
        }
        #endregion

        #region 窗口Loaded事件
        private void winAreaSettingEdit_Loaded(object sender, RoutedEventArgs e)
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
                if (m_RoomAreaModel == null)
                {
                    //新建
                    this.txtNo.IsReadOnly = false;
                    // The next number comes from RoomInfoManager, and the user may still overwrite
                    // it because the box is editable in this mode.
                    this.txtNo.Text = RoomInfoManager.Instance.GetRoomAreaMaxNo();
                    this.txtName.Text = "";
                }
                else
                {
                    //编辑
                    this.txtNo.IsReadOnly = true;
                    // Edit mode shows the stored values, with the number locked so it cannot be
                    // changed.
                    this.txtNo.Text = m_RoomAreaModel.v_no;
                    this.txtName.Text = m_RoomAreaModel.v_name;

                }
            }
            catch (Exception ex)
            {
                string _ex = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                // Failures are only logged; the boxes keep whatever they held before.
                LogHelper.WriteErrorLog(typeof(AreaSettingEdit), "加载[区域设置编辑]报错，报错信息：" + _ex, ex);
            }

        }
        #endregion

        #region 保存数据
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            //验证
            if (string.IsNullOrEmpty(this.txtNo.Text))
            {
                // Checks run in the order number, uniqueness, name; the first failure shows its
                // message and stops the save.
                MessageBoxHelper.ShowMessageDialog("请填写编号。", "系统提示");
                return;
            }
            //验证区域编号是否存在
            if (RoomInfoManager.Instance.IsExistRoomAreaNo(this.txtNo.Text.Trim()) && m_RoomAreaModel == null)
            {
                // The uniqueness check applies only to new records. In edit mode the number is
                // read-only and belongs to the record itself, so a match is expected there.
                MessageBoxHelper.ShowMessageDialog("已经存在该编号的区域，请重新自动生成新的编号。", "系统提示");
                return;
            }
            //名称
            if (string.IsNullOrEmpty(this.txtName.Text.Trim()))
            {
                MessageBoxHelper.ShowMessageDialog("请填写名称。", "系统提示");
                return;
            }

            if (m_RoomAreaModel == null)
            {
                //如果存在了，则重新生成
                var _model = RoomInfoManager.Instance.GetRoomAreaModel(this.txtNo.Text);
                // This lookup uses the untrimmed text. If a record matches, the number is replaced
                // by a freshly generated one, which is then stored without another check.
                if(_model != null)
                {
                    this.txtNo.Text = RoomInfoManager.Instance.GetRoomAreaMaxNo();
                }
                //新建
                base_room_area model = new base_room_area();
                model.v_no = this.txtNo.Text;
                model.v_name = this.txtName.Text.Trim();

                bool bRet = RoomInfoManager.Instance.AddRoomArea(model);
                // A false result shows no message and leaves m_refresh unchanged.
                if (bRet)
                {
                    //同步到云端
                    WebServiceManager.Instance.AddArea(model.v_no);
                    MessageBoxHelper.ShowMessageDialog("保存成功。", "系统提示");
                    //添加日志
                    string _StrDBInfo = string.Format("操作员:{0}({1}),新增数据,电子大区编号:{2},电子大区名称:{3}",
                        PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                        model.v_name,model.v_no);
                    SystemLogger.InsertLoggerToSystem("系统设置", _StrDBInfo, 0);
                    this.m_refresh = true;
                    // m_RoomAreaModel is still null, so this resets the form to a new number and
                    // an empty name. The dialog stays open for another entry while m_refresh stays
                    // true for the caller.
                    this.LoadData();
                }
            }
            else
            {
                //修改
                m_RoomAreaModel.v_no = this.txtNo.Text;
                // The caller's object is changed before UpdateRoomArea runs, so it holds the new
                // values even if the update returns false.
                m_RoomAreaModel.v_name = this.txtName.Text.Trim();
                bool bRet = RoomInfoManager.Instance.UpdateRoomArea(m_RoomAreaModel);
                //更新缓存
                if (bRet)
                {
                    //同步到云端
                    WebServiceManager.Instance.UpdateArea(m_RoomAreaModel.v_no);
                    // After a successful update, the new name and the record's pk are passed to
                    // modifyDataAreaValue.
                    RoomInfoManager.Instance.modifyDataAreaValue(m_RoomAreaModel.v_name, m_RoomAreaModel.pk);
                    MessageBoxHelper.ShowMessageDialog("保存成功。", "系统提示");
                    //添加日志
                    string _StrDBInfo = string.Format("操作员:{0}({1}),修改数据,电子大区编号:{2},电子大区名称:{3}",
                        PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                        m_RoomAreaModel.v_name, m_RoomAreaModel.v_no);
                    SystemLogger.InsertLoggerToSystem("系统设置", _StrDBInfo, 0);
                    // Unlike the insert path, the form is not reloaded, so the edited values stay
                    // on screen.
                    this.m_refresh = true;
                }
            }
        }
        #endregion
    }
}
