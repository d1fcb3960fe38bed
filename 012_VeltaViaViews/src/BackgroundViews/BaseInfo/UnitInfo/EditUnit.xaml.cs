/*
 * Shows a dialog that either creates a new goods unit or renames an existing one, depending on
 * whether a base_goods_unit was passed to the constructor. The window binds to its own TypeNo,
 * TypeName and TypeMark properties. Loaded fills them either with the next free number or with the
 * edited unit's values. Save writes through GoodsManagement, notifies WebServiceManager and logs
 * the operator's action. A rename also pushes the new name into the service items and goods found
 * for the unit.
 */
using FenteTia.Template;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.Common;
using QuaviNex.Log;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.UnitInfo
{
    /// <summary>
    /// EditUnit.xaml 的交互逻辑
    /// </summary>
    public partial class EditUnit : WindowBase
    {
        private int _typeNo;

        public int TypeNo
        {
            get { return _typeNo; }
            set { _typeNo = value; OnPropertyChanged("TypeNo"); }
        }


        private string _typeName;

        public string TypeName
        {
            get { return _typeName; }
            set { _typeName = value; OnPropertyChanged("TypeName"); }
        }


        private string _typeMark;

        public string TypeMark
        {
            get { return _typeMark; }
            set { _typeMark = value; OnPropertyChanged("TypeMark"); }
        }


        /// <summary>
        /// Null means add mode; Loaded and Save read it to pick their branch. Save changes this
        /// same object in place, so the caller's instance carries the new name and remark
        /// afterwards.
        /// </summary>
        public base_goods_unit m_editModel;

        public EditUnit()
   {
            _typeName = "";
            m_editModel = null;
           InitializeComponent();
           // Binding to the window itself is what lets the XAML reach TypeNo, TypeName and
           // TypeMark.
           this.DataContext = this;
   }

        /// <summary>
        /// :this() runs the default setup first, so InitializeComponent and the DataContext are in
        /// place before edit mode is set.
        /// </summary>
        public EditUnit(base_goods_unit bType) :this()
        {
            m_editModel = bType;
        }

        #region 事件
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if(m_editModel==null)
                {
                    // Add mode proposes a number; the number box stays editable.
                    GetNextTypeNo();
                }
                else
                {
                    // The number cannot be changed while editing, and the edit branch of Save
                    // never writes v_no.
                    TextBoxNo.IsReadOnly=true;
                    TypeName=m_editModel.v_name;
                     int n=0;
                     // A stored v_no that is not an integer shows as 0; the stored number itself
                     // is kept on save.
                     int.TryParse(m_editModel.v_no,out n);
                     TypeNo=n;

                    TypeMark = m_editModel.v_remark;
                }
                TextBoxName.Focus();
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer one;
                // the window stays open either way.
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "WindowBase_Loaded:" + message, ex);
            }
        }

        /// <summary>
        /// Proposes one above the highest existing number, or 1000 when the list is null or empty.
        /// Example: with units numbered 5 and 1200, TypeNo becomes 1201.
        /// </summary>
        private void GetNextTypeNo()
        {

            var unitList=GoodsManagement.Instance.GetGoodsUnitModelList();
            if(unitList!=null&&unitList.Count>0)
            {
                // The descending order is by the number's integer value, so "1000" sorts above
                // "999" and the next number is 1001.
                base_goods_unit u=unitList.OrderByDescending(o=>o.v_no.ConvertStringToInt()).FirstOrDefault();
                int n=0;
                int.TryParse(u.v_no,out n);
                TypeNo=n+1;
            }
            else
            {
                TypeNo=1000;
            }
        }

        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
             // A null name or an entry of spaces alone counts as empty.
             if(string.IsNullOrWhiteSpace(TypeName))
             {
                 MessageBoxHelper.ShowMessage("请输入商品单位名称","提示");
                 return;
             }

            bool isSucess = true;
            if (m_editModel == null)//新增
            {
                #region 更改单位编号
                // A unit may already hold TypeNo, since the number box is editable in add mode. If
                // one does, TypeNo is replaced by MaxGetUnitNo's result converted to int before
                // the new unit is built.
                base_goods_unit unit = GoodsManagement.Instance.GetGoodsUnitModelByNo(TypeNo.ToString());
                if (unit != null)
                {
                    //如果 商品单位编号重复
                    TypeNo = DataExtensions.ConvertStringToInt(GoodsManagement.Instance.MaxGetUnitNo());
                  
                }
                #endregion

                #region 新增
                base_goods_unit m = new base_goods_unit();
                // The name is trimmed before storing; the remark is stored as typed.
                m.v_name = TypeName.Trim();
                m.v_no = TypeNo.ToString();
                m.v_remark = TypeMark;
                m.v_operater = "";
                
                isSucess = GoodsManagement.Instance.AddGoodsUnit(m);
                if (isSucess)
                {
                    // The web service is told only after the local add succeeded, and is keyed by
                    // the unit number.
                    WebServiceManager.Instance.AddUnit(m.v_no);

                    MessageBoxHelper.ShowMessage("添加成功!", "提示");
                    String log = string.Format("{0}({1})操作员新增商品单位({2})。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m.v_name);
                    SystemLogger.InsertLoggerToSystem("用户资料", log, 0);

                    // The window stays open after an add. A fresh number is proposed while the
                    // name and remark boxes keep their text.
                    GetNextTypeNo();
                }
                else
                {
                    MessageBoxHelper.ShowMessage("添加失败!", "提示");
                }
                #endregion
            }
            else//修改
            {
                #region 修改
                // The old name is captured before it is overwritten because the service items and
                // goods are looked up by it after the update.
                string oldName = m_editModel.v_name;
                m_editModel.v_name = TypeName.Trim();
                m_editModel.v_remark = TypeMark;

                m_editModel.v_operater = "";

                isSucess = GoodsManagement.Instance.UpdateGoodsUnit(m_editModel);
                // Cascading, the success message and closing all need both a true result and a
                // non-null old name; otherwise the failure message shows.
                if (isSucess && oldName != null)
                {
                    WebServiceManager.Instance.UpdateUnit(m_editModel.v_no);
                    #region 服务项目 单位更改
                    var serverList = GoodsManagement.Instance.GetServiceItemToUnitList(m_editModel.pk, oldName); ;
                    if (serverList != null && serverList.Count > 0)
                    {
                        foreach (var server in serverList)
                        {
                            // Items already carrying the new name are skipped, so they get no
                            // local rewrite and no web notification.
                            if (server.v_unit_name == m_editModel.v_name)
                            {
                                continue;
                            }
                            server.v_unit_name = m_editModel.v_name;

                            // Each item is saved locally and then announced to the web service by
                            // its own number.
                            GoodsManagement.Instance.UpdateServiceItem(server);
                            WebServiceManager.Instance.UpdateServiceInfo(server.v_no);
                        }
                    }
                    #endregion

                    #region 商品 单位更改
                    var goodsList = GoodsManagement.Instance.GetGoodsItemSToUnitList(m_editModel.pk, oldName);
                    if (goodsList != null && goodsList.Count > 0)
                    {
                        foreach (var goods in goodsList)
                        {
                            if (goods.v_unit_name == m_editModel.v_name)
                            {
                                continue;
                            }
                            goods.v_unit_name = m_editModel.v_name;
                            GoodsManagement.Instance.UpdateGoods(goods);
                            WebServiceManager.Instance.UpdateGoodInfo(goods.v_no);
                        }
                    }
                    #endregion 

                    MessageBoxHelper.ShowMessage("修改成功!", "提示");
                    String log = string.Format("{0}({1})操作员将商品单位({2})修改为({3})。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, oldName, TypeName.Trim());
                    SystemLogger.InsertLoggerToSystem("用户资料", log, 0);

                    // Only edit mode closes itself on success; the list window then refreshes once
                    // ShowDialog returns.
                    this.Close();
                }
                else
                {
                    MessageBoxHelper.ShowMessage("修改失败!", "提示");
                }
                #endregion
            }          
        }

        #endregion
    }
}
