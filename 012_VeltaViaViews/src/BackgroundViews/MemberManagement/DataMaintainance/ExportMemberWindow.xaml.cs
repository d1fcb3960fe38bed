/*
 * Imports member records from Excel into the local database, with an optional second sheet that
 * adds per-service-item time credits to those members. The first tab reads a member file on a
 * background delegate and requires card, name and points columns. It drops blank and repeated card
 * numbers, keeps the rows in mPreExpMemList and shows them in a preview grid. The second tab reads
 * a time file the same way into mPreExpMemTimeList and adds one grid column per service item. Both
 * loaders overwrite the shared mMemberExpDt, so it always holds whichever file was loaded last.
 * Saving runs on a new thread with one context and transaction, optionally sends members to the
 * web service in batches of 3000, bulk-inserts everything, then returns to the UI thread to
 * report, sync and close.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FenteTia.Template;
using FenteTia.Controls;

using VeltaVia.Modules;

using WinForms = System.Windows.Forms;
using VeltaVia.Modules.DataOperation;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Common;
using QuaviNex.Log;
using GarviTro.Common;
using VeltaVia.Modules.MemberManager;
using ElmeVia.Modules.WebManager;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;


#endregion

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// 导入会员窗口
    /// </summary>
    public partial class ExportMemberWindow : WindowBase
    {
        #region  IsBusyProperty

        /// <summary>
        /// Backing field for IsBusyVisibility; it starts collapsed so no busy mask shows until a
        /// file load or save begins.
        /// </summary>
        private Visibility isBusy = Visibility.Collapsed;

        /// <summary>
        /// Bound to the busy mask. The setter raises OnPropertyChanged on every assignment, so
        /// bindings refresh even when the same value is written twice.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        #endregion
      
        /// <summary>
        /// Type number handed in by the caller. When it is non-empty, bindMemberTypeInfo preselects
        /// that type; when it is empty, the first type in the list is selected.
        /// </summary>
        private string mCurrentTypeNo = "";

        /// <summary>
        /// Table of the most recently loaded Excel file from either tab. Both file loaders replace
        /// it, VerifyRepeat_Member reads it directly, and the second tab's grid binds to it.
        /// </summary>
        private DataTable mMemberExpDt = null;

        /// <summary>
        /// 预览会员信息记录
        /// </summary>
        private List<DataRow> mPreExpMemList = null;

        /// <summary>
        /// 预览会员时间记录
        /// </summary>
        private List<DataRow> mPreExpMemTimeList = null;

        /// <summary>
        /// Busy mask is forced collapsed after InitializeComponent so the window opens idle.
        /// </summary>
        public ExportMemberWindow()
        {
            InitializeComponent();

            IsBusyVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Chains to the parameterless constructor, then stores the type number that
        /// bindMemberTypeInfo uses to preselect a member type.
        /// </summary>
        public ExportMemberWindow(string type_no)
            : this()
        {
            this.mCurrentTypeNo = type_no;
        }

        #region 绑定数据


        /// <summary>
        /// 绑定会员类型
        /// </summary>
        private void bindMemberTypeInfo()
        {
            // Fills the member type combo, showing v_name and using v_no as the value that
            // btnSave_Click reads. With no types at all, the import cannot assign one, so the
            // window warns and closes. Load errors are only logged, leaving the combo empty.
            try
            {
                List<mem_type> list = MemberProfileManager.Instance.GetAllLxModelList();
                if (list == null || list.Count == 0)
                {
                    MessageBoxHelper.ShowWarningDialog("请新建会员类型", "温馨提示");
                    this.Close();
                    return;
                }
                this.comboBoxMemberType.ItemsSource = list;
                this.comboBoxMemberType.DisplayMemberPath = "v_name";
                this.comboBoxMemberType.SelectedValuePath = "v_no";
                if (!string.IsNullOrEmpty(mCurrentTypeNo))
                {
                    this.comboBoxMemberType.SelectedValue = mCurrentTypeNo;
                }
                else
                {
                    this.comboBoxMemberType.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message, when there is one, for the log text.
                string err = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(ExportMemberWindow), "会员档案导入，绑定会员类型信息出错,错误原因:" + err, ex);
            }
        }

        #endregion

        #region 第一页：会员信息

        /// <summary>
        /// 选择会员信息档案文件
        /// </summary>
        private void BtnSelMemberFile_Click(object sender, RoutedEventArgs e)
        {
            // The dialog runs on the UI thread. Parsing then runs through Action.BeginInvoke so a
            // large workbook does not freeze the window. Every result that touches controls or
            // fields is marshalled back through Dispatcher.BeginInvoke.
            WinForms.OpenFileDialog ofd = new WinForms.OpenFileDialog();
            ofd.Filter = "Excel Files(*.xls;*.xlsx)|*.xls;*.xlsx";
            ofd.Multiselect = false;
            if (ofd.ShowDialog() == WinForms.DialogResult.OK)
            {
                // Mask shown before the background work; every exit path in the callbacks below
                // sets it back to collapsed.
                this.IsBusyVisibility = Visibility.Visible;

                Action action = new Action(() =>
                {
                    try
                    {
                        string path = ofd.FileName;

                        ExcelDataExportHelper excelHelper = new ExcelDataExportHelper(path);
                        // Reads the chosen workbook into a DataTable through the helper, whose
                        // arguments here are an empty string and true.
                        DataTable memberDt = excelHelper.ExeclToDataTableMember("", true);

                        //只允许包含指定列的EXCEL文件
                        if (!memberDt.Columns.Contains("会员卡号") || !memberDt.Columns.Contains("会员姓名") || !memberDt.Columns.Contains("会员积分"))
                        {
                            // Nulling the table sends a file without the required columns to the
                            // same warning as an empty file, so a single check below covers both
                            // cases.
                            memberDt = null;
                        }
                        // The helper is disposed before marshalling to the UI thread; only the
                        // DataTable is carried over.
                        excelHelper.Dispose();
                        excelHelper = null;

                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            zenrarenTextBoxCardNo.Text = path;
                            if (memberDt == null || memberDt.Rows.Count == 0)
                            {
                                MessageBoxHelper.ShowWarningDialog("不允许导入此文件或文件内部没有数据！", "温馨提示");
                                IsBusyVisibility = Visibility.Collapsed;
                                return;
                            }
                            // Must be assigned before VerifyRepeat_Member, which reads this field
                            // rather than taking a parameter.
                            mMemberExpDt = memberDt;

                            // A duplicate card only produces a warning. The first row for each
                            // card is kept and loading continues with the reduced set.
                            bool isContinue = false;
                            //过滤重复的会员卡号
                            List<DataRow> memberRows = this.VerifyRepeat_Member(out isContinue);
                            if (memberRows == null || memberRows.Count == 0)
                            {
                                IsBusyVisibility = Visibility.Collapsed;
                                return;
                            }
                            // After VerifyRepeat_Member the card numbers are already unique and
                            // non-empty, so this pass keeps every row and shows no second warning.
                            // The result becomes mPreExpMemList, the list btnSave_Click imports
                            // from.
                            this.mPreExpMemList = this.FilterMemberTime(memberRows, out isContinue);
                            if (this.mPreExpMemList == null || this.mPreExpMemList.Count == 0)
                            {
                                IsBusyVisibility = Visibility.Collapsed;
                                return;
                            }

                            string loggerContent = string.Format("操作人：{0} 工号：{1} 导入“会员时间档案表”数据。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, path);
                            SystemLogger.InsertLoggerToSystem(PublicVariables.MODEL_MEMBERMANAGEMENT, loggerContent, 0);

                            // Clone copies only the schema, and ImportRow copies each kept row, so
                            // the grid shows just the deduplicated rows. For example, a file with
                            // cards A, B, A, C appears as three rows.
                            DataTable excelDt = this.mPreExpMemList[0].Table.Clone();
                            foreach (var row in this.mPreExpMemList)
                            {
                                excelDt.ImportRow(row);
                            }

                            this.DataGridMemInfo.ItemsSource = excelDt.DefaultView;
                            IsBusyVisibility = Visibility.Collapsed;
                        }));
                    }
                    catch
                    {
                        // Any exception while opening or reading the workbook lands here and
                        // produces the same warning as an unusable file.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBoxHelper.ShowWarningDialog("不允许导入此文件或文件内部没有数据！", "温馨提示");
                            IsBusyVisibility = Visibility.Collapsed;
                        }));
                    }
                });
                action.BeginInvoke(null, null);
            }
        }

        /// <summary>
        /// 窗口加载，绑定会员类型
        /// </summary>
        private void btnLoadExcelData_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the member type list into the combo; if no types exist, the window closes.
            bindMemberTypeInfo();
        }

        /// <summary>
        /// 下载导入模板数据
        /// </summary>
        private void btnExpMemberTemplate_Click(object sender, RoutedEventArgs e)
        {
            // Writes the embedded template bytes to the chosen path and logs the download. Any
            // write or logging failure is swallowed, so the user gets no message either way.
            System.Windows.Forms.SaveFileDialog ofd = new System.Windows.Forms.SaveFileDialog();
            ofd.Filter = "Excel Files(*.xls;*.xlsx)|*.xls;*.xlsx";
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string savePath = ofd.FileName;
                byte[] temdatas = Properties.Resources.MemberImportsDataTemplates;
                if (temdatas != null)
                {
                    try
                    {
                        File.WriteAllBytes(savePath, temdatas);
                        string loggerContent = string.Format("操作人：{0} 工号：{1} 下载“会员档案导入模板”。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem(PublicVariables.MODEL_MEMBERMANAGEMENT, loggerContent, 0);
                    }
                    catch { }
                }

            }
        }

        /// <summary>
        /// 执行批量导入
        /// </summary>
        /// <param name="importCount"></param>
        /// <param name="repeatCount"></param>
        private delegate void ISelMemberDelegate(int importCount, int repeatCount);


        /// <summary>
        /// 确定导入
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The selected type decides the card type, type name, type number and card status for
            // every imported member.
            string typeno = comboBoxMemberType.SelectedValue.ToString();
            mem_type model = MemberProfileManager.Instance.getLxModel(typeno);
            if (model==null)
            {
                MessageBoxHelper.ShowWarningDialog("请选择会员类型", "温馨提示");
                return;
            }
            // Confirms that some file has been loaded; the rows actually imported are taken from
            // mPreExpMemList.
            if (mMemberExpDt == null || mMemberExpDt.Rows.Count == 0)
            {
                MessageBoxHelper.ShowWarningDialog("不存在导入数据！", "温馨提示");
                return;
            }
            // Existing member rows; a card number already present here, compared
            // case-insensitively through ToLower, is skipped and counted in failCount.
            var lsAllZhuliss = MemberProfileManager.Instance.getAllZLList();

            int failCount = 0; // 卡号重复未导入的条数

            // The whole window is disabled for the import. The success callback and the failure
            // handler both re-enable it.
            this.IsBusyVisibility = Visibility.Visible;
            this.IsEnabled = false;
            int index = 0;
            // Cards normally get the sent-card status; when the selected type is a timing card,
            // every imported card gets IsLost instead.
            int mem_card_status = (int)MemberProfileManager.MemberCardStatus.MemberCardStatusSendCard;
            if (model.i_card_type == (int)QuaviNex.ZenrarenMemLocalServiceProxy.EMemCardType.计时卡)
            {
                mem_card_status = (int)MemberProfileManager.MemberCardStatus.IsLost;
            }

            // All database work happens on this new thread inside one context and one transaction.
            // An exception rolls back what was issued through entities before the commit.
            new System.Threading.Thread(new ThreadStart(() =>
            {
                using (GarviTro.zenraren_vip_proEntitiesConn entities = new GarviTro.zenraren_vip_proEntitiesConn())
                {
                    using (var contextTransaction = entities.Database.BeginTransaction())
                    {   
                        try
                        {
                            List<mem_data> memDatas = new List<mem_data>();
                            List<mem_manage_operation> dajlOpers = new List<mem_manage_operation>();
                            foreach (DataRow row in this.mPreExpMemList)
                            {
                                index++;

                                mem_data memData = new mem_data();
                                string V_card_no = "";
                                if (row.Table.Columns.Contains("会员卡号"))
                                {
                                    // Card numbers are lowercased and stripped of all whitespace,
                                    // so " AB 12 " becomes "ab12". Rows whose card or name ends up
                                    // empty are skipped without counting as failures.
                                    V_card_no = row["会员卡号"] != null ? row["会员卡号"].ToString().ToLower() : "";
                                    V_card_no = Regex.Replace(V_card_no, @"\s", "");
                                }
                                if (string.IsNullOrEmpty(V_card_no))
                                {
                                    continue;
                                }
                                string V_name = "";
                                if (row.Table.Columns.Contains("会员姓名"))
                                {
                                    V_name = row["会员姓名"] != null ? row["会员姓名"].ToString().ToLower() : "";
                                    V_name = Regex.Replace(V_name, @"\s", "");
                                }
                                if (string.IsNullOrEmpty(V_name))
                                {
                                    continue;
                                }
                                var overData= lsAllZhuliss.Where(i => i.v_card_no.ToLower() == V_card_no.ToLower()).FirstOrDefault();
                                // A card that already exists is skipped; a non-zero failCount
                                // later switches the result message to the partial-import text.
                                if (overData != null)
                                {
                                    failCount++;
                                    continue;
                                }
                                // Each numeric column defaults to 0 when it is absent or cannot be
                                // converted to decimal. For example, "abc" in 会员积分 gives 0 points
                                // rather than failing the row.
                                decimal jifen = 0;
                                try
                                {
                                    if (row.Table.Columns.Contains("会员积分"))
                                    {
                                        jifen = Convert.ToDecimal(row["会员积分"].ToString());
                                    }
                                }
                                catch
                                {
                                    jifen = 0;
                                }

                                decimal scyue = 0;
                                try
                                {
                                    if (row.Table.Columns.Contains("充值余额"))
                                    {
                                        scyue = Convert.ToDecimal(row["充值余额"].ToString());
                                    }
                                }
                                catch
                                {
                                    scyue = 0;
                                }

                                decimal zsyue = 0;
                                try
                                {
                                    if (row.Table.Columns.Contains("赠送余额"))
                                    {
                                        zsyue = Convert.ToDecimal(row["赠送余额"].ToString());
                                    }
                                }
                                catch
                                {
                                    zsyue = 0;
                                }


                                memData.v_name = V_name;
                                memData.v_card_no = V_card_no;
                                // Member number and card number are the same value. The recharge
                                // record later reuses v_no as its order number.
                                memData.v_no = V_card_no;
                                memData.f_sc_money = scyue;
                                memData.f_zs_money = zsyue;
                                // Total is the sum of both balances. 100 in 充值余额 and 20 in 赠送余额
                                // give f_sc_money 100, f_zs_money 20 and f_total_money 120.
                                memData.f_total_money = scyue + zsyue;
                                memData.f_total_jifen = jifen;

                                memData.i_card_status =mem_card_status;

                                memData.i_operator_pk = PublicVariables.CurrentUser.pk;
                                memData.i_card_type = model.i_card_type;
                                // Password type stays 0 unless a non-empty 会员卡密码 cell exists. That
                                // value has its whitespace removed and is stored only in encoded
                                // form through CEncoder.
                                memData.i_pwd_type = 0;
                                if (row.Table.Columns.Contains("会员卡密码"))
                                {
                                    string pwd = row["会员卡密码"].ToString();
                                    if (!string.IsNullOrEmpty(pwd))
                                    {
                                        pwd = Regex.Replace(pwd, @"\s", "");

                                        memData.i_pwd_type = 1;//密码类型
                                        memData.v_password = QuaviNex.Common.CEncoder.Encode(pwd);
                                    }
                                }

                                // Defaults give no enforced expiry: i_qyyxq 0 with a far-future
                                // date. Both are overwritten below when a non-empty 有效期 cell is
                                // present.
                                memData.i_qiankuan = 0;
                                memData.i_qyyxq = 0;
                                memData.i_status = 0;
                                memData.t_youxiao_time = Convert.ToDateTime("2099-12-31 23:59:59");
                                memData.v_hy_lx_name = model.v_name;
                                memData.v_hy_lx_no = model.v_no;
                                if (row.Table.Columns.Contains("性别"))
                                {
                                    // Sex is 0 for 男 and 1 for any other text. When the column is
                                    // absent, i_sex is not set here.
                                    if (row["性别"] == null || row["性别"].ToString() == "男")
                                    {
                                        memData.i_sex = 0;
                                    }
                                    else
                                    {
                                        memData.i_sex = 1;
                                    }
                                }
                                // 电话号码 takes precedence over 手机号码 when a sheet has both; with
                                // neither, the mobile is an empty string.
                                if (row.Table.Columns.Contains("电话号码"))
                                {
                                    memData.v_mobile = row["电话号码"].ToString();
                                    memData.v_mobile = Regex.Replace(memData.v_mobile, @"\s", "");
                                }
                                else if (row.Table.Columns.Contains("手机号码"))
                                {
                                    memData.v_mobile = row["手机号码"].ToString();
                                    memData.v_mobile = Regex.Replace(memData.v_mobile, @"\s", "");
                                }
                                else
                                {
                                    memData.v_mobile = "";
                                }
                               
                                // The name is re-read without lowercasing, so the stored name
                                // keeps its case. "Li Ming" was checked as "liming" above but is
                                // saved as "LiMing".
                                if (row.Table.Columns.Contains("会员姓名"))
                                {
                                    memData.v_name = row["会员姓名"] != null ? row["会员姓名"].ToString() : "";
                                    memData.v_name = Regex.Replace(memData.v_name, @"\s", "");
                                }
                                if (row.Table.Columns.Contains("家庭地址"))
                                {
                                    memData.v_address = row["家庭地址"] != null ? row["家庭地址"].ToString() : "";
                                    memData.v_address = Regex.Replace(memData.v_address, @"\s", "");
                                }
                                if (row.Table.Columns.Contains("身份证号"))
                                {
                                    memData.v_id_card = row["身份证号"] != null ? row["身份证号"].ToString() : "";
                                    memData.v_id_card = Regex.Replace(memData.v_id_card, @"\s", "");


                                }
                                memData.v_operator_name = PublicVariables.CurrentUser.v_name;

                                memData.v_telephone = "";
                                memData.t_faka_time = DateTime.Now;
                                memData.t_create_time = DateTime.Now;
                                memData.v_telephone = "";


                                // The inlay number keeps the original case while v_card_no is
                                // lowercased. A cell "AB 12" gives v_inlay_no "AB12" and v_card_no
                                // "ab12".
                                if (row.Table.Columns.Contains("会员卡号"))
                                {
                                    memData.v_inlay_no = row["会员卡号"] != null ? row["会员卡号"].ToString() : "";
                                    memData.v_inlay_no = Regex.Replace(memData.v_inlay_no, @"\s", "");
                                }

                                if (row.Table.Columns.Contains("备注"))
                                {
                                    memData.v_remark = row["备注"] != null ? row["备注"].ToString() : "";
                                    memData.v_remark = Regex.Replace(memData.v_remark, @"\s", "");
                                }
                                // A non-empty 有效期 cell turns expiry on and replaces the far-future
                                // date with the value from ConvertStringToDateTime.
                                if (row.Table.Columns.Contains("有效期") && row["有效期"] != null)
                                {
                                    string define = row["有效期"].ToString();
                                    if (!string.IsNullOrEmpty(define))
                                    {
                                        memData.i_qyyxq = 1;//起用有效期
                                        memData.t_youxiao_time = row["有效期"].ToString().ConvertStringToDateTime();
                                    }
                                }
                                memDatas.Add(memData);
                            }

                            // New time-data rows collected for bulk insert; rows GetItemsTimeData
                            // reports as existing are attached as modified instead.
                            List<mem_items_time_data> mitds = new List<mem_items_time_data>();

                            List<base_server_item_info> itemInfos = GoodsManagement.Instance.GetServiceItemModelList();
                            List<ExportMemTimeInfo> exportMemTimeInfoList = new List<ExportMemTimeInfo>();
                            // The time section runs only when service items exist and a time file
                            // has been loaded. Otherwise members are imported with balances and
                            // points only.
                            if (itemInfos != null && itemInfos.Count > 0 && this.mPreExpMemTimeList != null && this.mPreExpMemTimeList.Count > 0)
                            {
                                foreach (DataRow drRow in this.mPreExpMemTimeList)
                                {
                                    ExportMemTimeInfo emti = new ExportMemTimeInfo();

                                    // A fresh unique string per time row, stored as the recharge
                                    // record's order number v_dd_no.
                                    string corRelatePk = CommonFunction.getUniquenessIDString();
                                    if (!drRow.Table.Columns.Contains("会员卡号"))
                                    {
                                        continue;
                                    }
                                    //查询会员数据
                                    mem_data mData = memDatas.FirstOrDefault(p => p.v_card_no == drRow["会员卡号"].ToString());
                                    // Only members from this import can receive time. The time
                                    // file's card cell is compared as written, so it matches only
                                    // when it equals the lowercased, whitespace-free card stored
                                    // on the member.
                                    if (mData == null)
                                    {
                                        continue;
                                    }
                                    //添加会员充值记录
                                    emti.mem_Data = mData;//带入会员信息   

                                    // A zero-amount cash recharge header for the time credit. Its
                                    // pk is read after AddRechargeTimeRecord as i_correlate_pk on
                                    // each detail row.
                                    mem_recharge_time_record recordJL = new mem_recharge_time_record();
                                    recordJL.i_pay_kind = 0;//此处0是现金
                                    recordJL.f_pay_money = 0;
                                    recordJL.v_pay_kind_name = "现金";
                                    recordJL.t_pay_time = DateTime.Now;
                                    recordJL.v_mark = "无";
                                    recordJL.i_operator_pk = PublicVariables.CurrentUser.pk;
                                    recordJL.i_type = 0;
                                    recordJL.v_card_no = mData.v_card_no;
                                    recordJL.v_hy_lx_name = mData.v_hy_lx_name;
                                    recordJL.v_hy_lx_no = mData.v_hy_lx_no;
                                    recordJL.v_hy_name = mData.v_name;
                                    recordJL.v_hy_no = mData.v_no;
                                    recordJL.v_operator_name = PublicVariables.CurrentUser.v_name;
                                    recordJL.f_money = 0;
                                    recordJL.v_dd_no = corRelatePk;
                                    recordJL.i_zenraren_status = 0;

                                    //班次信息  
                                    emp_shift shift = PublicVariables.CurrentShiftModel;
                                    // Shift fields are filled only when a current shift exists.
                                    if (shift != null)
                                    {
                                        recordJL.i_jb_pk = shift.pk;
                                        recordJL.v_jb_name = shift.v_jiaoban_name;
                                    }
                                    recordJL.i_delete = 0;
                                    recordJL.i_revocation_type=0;
                                    MemberProfileManager.Instance.AddRechargeTimeRecord(recordJL);

                                    emti.ccjl_Data = recordJL;

                                    //遍历添加充值记录细表
                                    int chargeTotalTime = 0;
                                    emti.ccjlDetail_List = new List<mem_recharge_time_detail_record>();
                                    foreach (base_server_item_info pinfo in itemInfos)
                                    {
                                        // Time columns are matched to service items by the item's
                                        // v_name. Missing or empty cells are skipped, and only
                                        // positive converted values create a detail row.
                                        if (!drRow.Table.Columns.Contains(pinfo.v_name) || string.IsNullOrEmpty(drRow[pinfo.v_name].ToString()))
                                        {
                                            continue;
                                        }
                                        int charge = drRow[pinfo.v_name].ConvertObjectToInt();
                                        if (charge > 0)
                                        {
                                            chargeTotalTime += charge;
                                            //循环添加充值明细信息
                                            mem_recharge_time_detail_record recordDetail = new mem_recharge_time_detail_record();
                                            recordDetail.v_good_no = pinfo.v_no;//商品或者项目编号
                                            recordDetail.i_good_pk = pinfo.pk;
                                            recordDetail.i_good_time = charge;//商品数量或者充值时间
                                            recordDetail.i_operator_pk = PublicVariables.CurrentUser.pk;
                                            recordDetail.t_create_time = DateTime.Now;
                                            recordDetail.v_card_no = mData.v_card_no;//卡号
                                            recordDetail.v_good_name = pinfo.v_name;//名称
                                            recordDetail.v_good_type_name = pinfo.v_type_name;//类型
                                            recordDetail.v_hy_no = mData.v_no;
                                            recordDetail.v_mark = recordJL.v_mark;
                                            recordDetail.v_mem_name = mData.v_name;
                                            recordDetail.v_operator_name = PublicVariables.CurrentUser.v_name;
                                            recordDetail.i_type = 0;
                                            recordDetail.i_delete = 0;
                                            recordDetail.f_price = 0;
                                            recordDetail.f_money = 0;
                                            recordDetail.f_modify_price = 0;
                                            recordDetail.i_now_total_time = chargeTotalTime;
                                            recordDetail.i_correlate_pk = recordJL.pk;

                                            emti.ccjlDetail_List.Add(recordDetail);

                                            bool isOver = false;
                                            // GetItemsTimeData builds the time-data row for this
                                            // item and sets isOver. When it is set, the row is
                                            // attached and marked Modified so SaveChanges updates
                                            // it; otherwise it is queued for bulk insert.
                                            mem_items_time_data data = VeltaVia.Modules.MemberManager.MemberManager.Instance.GetItemsTimeData(recordDetail, mData, pinfo.f_retail_price.Value, ref isOver);
                                            
                                            if (isOver)
                                            {
                                                entities.mem_items_time_data.Attach(data);
                                                entities.Entry(data).State = System.Data.Entity.EntityState.Modified;
                                            }
                                            else
                                            {
                                                mitds.Add(data);
                                            }
                                        }
                                    }
                                    exportMemTimeInfoList.Add(emti);
                                    // mData is the same object held in memDatas, so the added time
                                    // is already on the member when the member rows are
                                    // bulk-inserted below.
                                    mData.i_total_time += chargeTotalTime;
                                }
                            }

                            //批量添加会员
                            List<mem_data> importMemDatas = new List<mem_data>();
                            importMemDatas.AddRange(memDatas);

                            //远程到云数据库
                            if (ElmeVia.Modules.WebManager.WebServiceManager.Instance.isAllowUpload() && memDatas.Count > 0)
                            {

                                importMemDatas.Clear();
                                // The batch count is rounded up. 6500 members give 3 batches of
                                // 3000, 3000 and 500. The loop runs up to batchNumber inclusive,
                                // so its last pass takes an empty slice, which the Count check
                                // skips.
                                int batchNumber = (int)Math.Ceiling((memDatas.Count / 3000.00));
                                for (int k = 0; k <= batchNumber; k++)
                                {
                                    List<mem_data> batchMemDatas = memDatas.Skip(k * 3000).Take(3000).ToList();
                                    if (batchMemDatas != null && batchMemDatas.Count > 0)
                                    {
                                        string tmpResultInfo = "";
                                        // The batch is passed by ref, so whatever list the service
                                        // leaves in it is what gets added to the local set.
                                        var result = WebServiceManager.Instance.batchAddWebMemberInfo(ref batchMemDatas, ref tmpResultInfo);
                                        if (result)
                                        {
                                            importMemDatas.AddRange(batchMemDatas);
                                        }
                                    }
                                }
                                IsBusyVisibility = Visibility.Collapsed;
                            }
                            // Insert order: members, new time data, then each member's time
                            // details. Recharge records follow through hyCzjlAdd, operation
                            // records through BulkInsert, and finally SaveChanges applies the
                            // attached modifications before the commit.
                            entities.BulkInsert(importMemDatas);
                            //计时明细
                            entities.BulkInsert(mitds);

                            foreach (ExportMemTimeInfo emti in exportMemTimeInfoList)
                            {
                                entities.BulkInsert(emti.ccjlDetail_List);
                            }

                            //增加充值记录
                            List<mem_recharge_record> czjlLists = new List<mem_recharge_record>();
                            // Every member written locally gets one recharge record and one
                            // operation record, including members with zero balances. The recharge
                            // records are kept in czjlLists for the later web sync.
                            foreach (mem_data data in importMemDatas)
                            {
                                mem_recharge_record recordJL = new mem_recharge_record();

                                recordJL.v_hy_no = data.v_no;//会员编号
                                recordJL.v_mark = data.v_remark;
                                recordJL.v_operator_name = PublicVariables.CurrentUser.v_name;
                                recordJL.i_operator_pk = PublicVariables.CurrentUser.pk;
                                recordJL.t_pay_time = DateTime.Now;
                                recordJL.f_benci_money = data.f_total_money;
                                recordJL.f_donate_money = data.f_zs_money;
                                recordJL.f_pay_money = data.f_sc_money;
                                recordJL.f_sc_total_money = data.f_sc_money;
                                recordJL.f_zs_total_money = data.f_zs_money;
                                recordJL.f_total_money = data.f_total_money;
                                recordJL.v_hy_lx_name = data.v_hy_lx_name;
                                recordJL.v_hy_lx_no = data.v_hy_lx_no;
                                recordJL.v_hy_name = data.v_name;
                                recordJL.v_card_no = data.v_card_no;
                                // Tagged as a card-import operation with the free-charge payment
                                // kind, so the opening balances are not booked as paid income.
                                // v_dd_no reuses the member number.
                                recordJL.i_operation_type = (int)MemberProfileManager.MemberOperationType.会员卡导入;
                                recordJL.i_pay_kind = (int)ElmeVia.Modules.EnumDefinition.PaymentWay.PaymentType.PaymentType_FreeCharge;
                                recordJL.v_pay_kind_name = "会员卡导入";
                                recordJL.i_hy_cp_pc = data.i_hy_cp_pc;
                                recordJL.v_dd_no = data.v_no;
                                recordJL.i_delete = 0;
                                recordJL.i_revocation_type=0;

                                MemberProfileManager.Instance.hyCzjlAdd(recordJL);
                                czjlLists.Add(recordJL);

                                mem_manage_operation operationHyCZ = new mem_manage_operation();
                                operationHyCZ.v_hy_no = data.v_no;
                                operationHyCZ.f_money = data.f_total_money;
                                operationHyCZ.v_operator_name = PublicVariables.CurrentUser.v_name;
                                operationHyCZ.i_operation_type = 0; // 0: 注册会员 (MemberProfileManager.getMemberOperationTypeName)
                                operationHyCZ.i_operator_pk = PublicVariables.CurrentUser.pk;
                                // The mark text appends the member's total money, for example
                                // "会员卡新增充值120".
                                operationHyCZ.v_mark = "会员卡新增充值" + operationHyCZ.f_money.ToString();
                                operationHyCZ.t_create_time = DateTime.Now;
                                dajlOpers.Add(operationHyCZ);

                             }
                            entities.BulkInsert(dajlOpers);//会员操作记录
                            // Persists the attached Modified time-data rows; the transaction is
                            // committed only after this succeeds.
                            int index1 = entities.SaveChanges();
                            contextTransaction.Commit();

                            // Results are reported on the UI thread; the message depends only on
                            // failCount, the number of cards that already existed.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                               {
                                   //会员档案导入
                                   if (failCount == 0)
                                   {
                                       MessageBoxHelper.ShowWarningDialog("会员档案导入成功！", "温馨提示");
                                   }
                                   else
                                   {
                                       MessageBoxHelper.ShowWarningDialog("会员档案已导入，部分由于会员卡重复未添加！", "温馨提示");
                                   }

                                   string content = string.Format("操作人：{0} 工号：{1} 通过“会员档案导入模板”执行导入操作。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                   SystemLogger.InsertLoggerToSystem(PublicVariables.MODEL_MEMBERMANAGEMENT, content, 0);

                                   IsBusyVisibility = Visibility.Collapsed;
                                   this.IsEnabled = true;
                                   //添加云数据库信息
                                   if(!ElmeVia.Modules.WebManager.WebServiceManager.Instance.isAllowUpload() && ElmeVia.Modules.WebManager.WebServiceManager.Instance.isBossAllowUpload())
                                    {
                                        foreach(var member in importMemDatas)
                                        {
                                            ElmeVia.Modules.WebManager.WebServiceManager.Instance.addBossWebMemberInfo(member.v_card_no);
                                        }
                                        foreach(var czjl in czjlLists)
                                        {
                                            ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBossMemberProfileMoney(czjl.pk);
                                        }
                                    }
                                   //增加计时计次拉取时间
                                   if (ElmeVia.Modules.WebManager.WebServiceManager.Instance.isAllowUpload())
                                   {
                                       foreach (var emti in exportMemTimeInfoList)
                                       {
                                           var tmpJiciRechargeResult = VeltaVia.Modules.MemberManager.MemberManager.IsUpdateMemberProfileTime(emti.mem_Data, emti.ccjl_Data, emti.ccjlDetail_List, (int)emti.mem_Data.i_total_time, "");
                                           if (!tmpJiciRechargeResult)
                                           {
                                               string loggerContent1 = string.Format("操作人：{0} 工号：{1} 通过“会员时间档案导入模板”执行导入操作失败,卡号{2}。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, emti.mem_Data.v_card_no);
                                               SystemLogger.InsertLoggerToSystem(PublicVariables.MODEL_MEMBERMANAGEMENT, loggerContent1, 0);
                                           }
                                       }
                                     }
                                   this.Close();
                               }));


                        }
                        catch (Exception)
                        {
                            // Any failure in the block rolls back the transaction and re-enables
                            // the window on the UI thread; no message is shown to the user.
                            contextTransaction.Rollback();

                            IsBusyVisibility = Visibility.Collapsed;
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.IsEnabled = true;
                            }));
                        }
                    }
                }
            })).Start();
        }

        #endregion

        #region 关闭

        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        #region 第二页：会员时间信息数据

        /// <summary>
        /// 加载会员时间数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that also bubbles up from selectors inside the
            // tabs, such as grids and combos. Only changes raised by the tab control itself are
            // handled.
            if (e.Source != tabControl)
            {
                return;
            }
            // The time tab needs a loaded member preview and at least one service item; otherwise
            // it warns and returns to the first tab.
            if (tabControl.SelectedIndex == 1)
            {
                if (this.DataGridMemInfo.ItemsSource == null
                    || mPreExpMemList == null
                    || mPreExpMemList.Count == 0)
                {
                    MessageBoxHelper.ShowWarningDialog("请先导入会员信息数据", "温馨提示");
                    tabControl.SelectedIndex = 0;
                    return;
                }
                //获取项目信息表
                List<base_server_item_info> items = GoodsManagement.Instance.GetServiceItemModelList();
                if (items == null || items.Count == 0)
                {
                    MessageBoxHelper.ShowWarningDialog("没有找到项目信息，请先添加项目信息", "温馨提示");
                    tabControl.SelectedIndex = 0;
                    return;
                }

                DataGridTextColumn column = null;
                // Adds one read-only column per service item, bound by the item's name to the row
                // field of the same name. The header check stops repeats when the tab is opened
                // again.
                foreach (base_server_item_info item in items)
                {
                    if (this.DataGridMemTimeInfo.Columns.Any(c => object.Equals(c.Header, item.v_name)))
                    {
                        continue;
                    }
                    column = new DataGridTextColumn();
                    column.Header = item.v_name;
                    column.MinWidth = 120;
                    column.Width = new DataGridLength(1, DataGridLengthUnitType.Auto);
                    column.IsReadOnly = true;
                    column.Binding = new Binding(item.v_name);
                    this.DataGridMemTimeInfo.Columns.Add(column);
                }
                // Shows mMemberExpDt, which is the member file until a time file is loaded, and
                // that file afterwards.
                this.DataGridMemTimeInfo.ItemsSource = mMemberExpDt.DefaultView;
            }
        }

        /// <summary>
        /// 导出会员时间档案数据
        /// </summary>
        private void btnExpMemTimeDataAs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Exports the time grid through ExportDataHelper with the loading mask; any
                // failure, including in logging, is swallowed.
                ExportDataHelper.ExportDataGridSaveAs(true, this.DataGridMemTimeInfo, this.LoadingMask);

                string loggerContent = string.Format("操作人：{0} 工号：{1} 导出“会员时间档案表”数据。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem(PublicVariables.MODEL_MEMBERMANAGEMENT, loggerContent, 0);
            }
            catch
            { }
        }

        /// <summary>
        /// 会员时间档案选择
        /// </summary>
        private void BtnSelectMemTimeFile_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as the member file loader, but it requires only card and name columns and
            // fills mPreExpMemTimeList. It also replaces the shared mMemberExpDt.
            WinForms.OpenFileDialog ofd = new WinForms.OpenFileDialog();
            ofd.Filter = "Excel Files(*.xls;*.xlsx)|*.xls;*.xlsx";
            ofd.Multiselect = false;
            if (ofd.ShowDialog() == WinForms.DialogResult.OK)
            {
                this.IsBusyVisibility = Visibility.Visible;

                Action action = new Action(() =>
                {
                    try
                    {
                        string path = ofd.FileName;
                        ExcelDataExportHelper excelHelper = new ExcelDataExportHelper(path);
                        DataTable memTimeDt = excelHelper.ExeclToDataTableMember("", true);

                        //只允许包含会员卡号、会员姓名列的EXCEL文件
                        if (!memTimeDt.Columns.Contains("会员卡号") || !memTimeDt.Columns.Contains("会员姓名"))
                        {
                            memTimeDt = null;
                        }
                        excelHelper.Dispose();
                        excelHelper = null;

                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            zenrarenTextBoxCardNoPath.Text = path;
                            if (memTimeDt == null || memTimeDt.Rows.Count == 0)
                            {
                                MessageBoxHelper.ShowWarningDialog("不允许导入此文件或文件内部没有数据！", "温馨提示");
                                IsBusyVisibility = Visibility.Collapsed;
                                return;
                            }
                            // Overwrites the member table as well, because VerifyRepeat_Member
                            // reads only this field.
                            mMemberExpDt = memTimeDt;

                            bool isContinue = false;
                            //过滤重复的会员卡号
                            List<DataRow> memTimeRows = this.VerifyRepeat_Member(out isContinue);
                            if (memTimeRows == null || memTimeRows.Count == 0)
                            {
                                IsBusyVisibility = Visibility.Collapsed;
                                return;
                            }
                            this.mPreExpMemTimeList = this.FilterMemberTime(memTimeRows, out isContinue);

                            if (this.mPreExpMemTimeList == null || this.mPreExpMemTimeList.Count == 0)
                            {
                                IsBusyVisibility = Visibility.Collapsed;
                                return;
                            }

                            string loggerContent = string.Format("操作人：{0} 工号：{1} 导入“会员时间档案表”数据。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, path);
                            SystemLogger.InsertLoggerToSystem(PublicVariables.MODEL_MEMBERMANAGEMENT, loggerContent, 0);

                            DataTable excelDt = this.mPreExpMemTimeList[0].Table.Clone();
                            foreach (var row in this.mPreExpMemTimeList)
                            {
                                excelDt.ImportRow(row);
                            }

                            this.DataGridMemTimeInfo.ItemsSource = excelDt.DefaultView;
                            // Forces the grid to redraw its rows from the newly assigned view.
                            this.DataGridMemTimeInfo.Items.Refresh();
                            IsBusyVisibility = Visibility.Collapsed;
                        }));
                    }
                    catch
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBoxHelper.ShowWarningDialog("不允许导入此文件或文件内部没有数据！", "温馨提示");
                            IsBusyVisibility = Visibility.Collapsed;
                        }));
                    }
                });
                action.BeginInvoke(null, null);
            }
        }


        /// <summary>
        /// 按会员卡号过滤重复的数据
        /// </summary>
        /// <returns></returns>
        private List<DataRow> FilterMemberTime(List<DataRow> mDataList, out bool isContinue)
        {
            // Keeps the first row for each non-empty card number, in list order, and drops rows
            // with a blank card. With cards A, B, A and blank, it returns A and B, and the warning
            // shows because 2 < 4. Field<string> casts, so the card column must be string-typed.
            isContinue = true;
            var list = mDataList.AsEnumerable()
                       .Where(row => !string.IsNullOrEmpty(row.Field<string>("会员卡号")))
                       .GroupBy(r => r.Field<string>("会员卡号"))
                       .Select(g => g.FirstOrDefault()).ToList();
            if (list.Count < mDataList.Count)
            {
                isContinue = false;
                MessageBoxHelper.ShowWarningDialog("发现重复会员卡号，已过滤重复信息！", "温馨提示");
            }
            return list;
        }

        #endregion

        #region 验证客户档案导入是否重复


        /// <summary>
        /// 验证客户档案导入是否重复
        /// </summary>
        /// <returns></returns>
        private List<DataRow> VerifyRepeat_Member(out bool isContinue)
        {
            // Same first-row-per-card filter as FilterMemberTime, applied to the whole
            // mMemberExpDt. It also logs which card numbers occurred more than once.
            isContinue = true;
            var list = this.mMemberExpDt.AsEnumerable()
                        .Where(row => !string.IsNullOrEmpty(row.Field<string>("会员卡号")))
                        .GroupBy(r => r.Field<string>("会员卡号"))
                        .Select(g => g.FirstOrDefault()).ToList();

            // Blank card rows also lower the count, so a file with only blank-card rows removed
            // still shows the duplicate warning.
            if (list.Count < this.mMemberExpDt.Rows.Count)
            {
                isContinue = false;
                MessageBoxHelper.ShowWarningDialog("发现重复会员卡号，已过滤重复信息！", "温馨提示");

                //搜集重复的数据记录到日志
                if (list != null && list.Count > 0)
                {
                    string err = "";
                    foreach (var row in list)
                    {
                        //确定此行是否重复
                        var rows = this.mMemberExpDt.AsEnumerable().Where(r => r.Field<string>("会员卡号") == row.Field<string>("会员卡号"));
                        // Each kept card is counted against the full table; with cards A, B, A, C,
                        // C the logged list is "A,C". This scan repeats over the whole table for
                        // every kept row.
                        if (rows != null && rows.Count() > 1)
                        {
                            err += row["会员卡号"]?.ToString() + ",";
                        }
                    }
                    err = err.TrimEnd(',');
                    string loggerContent = string.Format("操作人：{0} 工号：{1} 对卡号{2}执行导入“会员档案导入”功能时，发现有重复记录数据。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, err);
                    SystemLogger.InsertLoggerToSystem(PublicVariables.MODEL_MEMBERMANAGEMENT, loggerContent, 0);
                }
            }
            return list;
        }

        #endregion

        /// <summary>
        /// 导入的会员计时计次信息
        /// </summary>
        public class ExportMemTimeInfo
        {
            /// <summary>
            /// The same mem_data instance held in memDatas, so time added during the import is
            /// visible here when the web time sync runs.
            /// </summary>
            public mem_data mem_Data { get; set; }

            /// <summary>
            /// The zero-amount time recharge header that the details point to through
            /// i_correlate_pk.
            /// </summary>
            public mem_recharge_time_record ccjl_Data { get; set; }

            /// <summary>
            /// Detail rows for this member; they are bulk-inserted locally and passed to
            /// IsUpdateMemberProfileTime for the web sync.
            /// </summary>
            public List<mem_recharge_time_detail_record> ccjlDetail_List { get; set; }
        }
    }
}
