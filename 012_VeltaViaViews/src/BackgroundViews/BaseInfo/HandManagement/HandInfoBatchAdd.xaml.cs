/*
 * Provides a window that creates a consecutive range of base_hand_info records in one operation.
 * On load it fills the type and area lists and preselects one of each. Save first validates the
 * inputs through CheckContent, then reads every input control on the UI thread. A background task
 * generates each number string, skips excluded or already stored numbers, and stores and registers
 * each remaining record. Finally it marshals back to the dispatcher to hide the loading mask,
 * write a system log entry and close the window.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using FenteTia.Template;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using System.Collections.Generic;
using QuaviNex.Log;
using QuaviNex.Common;
using ElmeVia.Modules.WebManager;
using System.Threading.Tasks;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.HandManagement
{
    /// <summary>
    /// 手牌批量生成类
    /// </summary>
    public partial class HandInfoBatchAdd : WindowBase
    {

        #region 数据类型成员

        /// <summary>
        /// 手牌类型
        /// </summary>
        private List<base_hand_type> m_TypeDatas;

        /// <summary>
        /// 加载区域数据
        /// </summary>
        private List<base_room_area> m_AreaDatas;

        /// <summary>
        /// 选中的手牌类型数据
        /// </summary>
        private base_hand_type m_SelectTypeItem;

        /// <summary>
        /// 选中区域数据
        /// </summary>
        private base_room_area m_AreaItem;
        #endregion

        #region 数据绑定信息

        /// <summary>
        /// Setters raise OnPropertyChanged so the XAML bindings pick up the new list or selection,
        /// since the window is its own DataContext.
        /// </summary>
        public List<base_hand_type> TypeDatas
        {
            get
            {
                return m_TypeDatas;
            }
            set
            {
                m_TypeDatas = value;
                OnPropertyChanged("TypeDatas");
            }
        }


        public List<base_room_area> AreaDatas
        {
            get
            {
                return m_AreaDatas;
            }
            set
            {
                m_AreaDatas = value;
                OnPropertyChanged("AreaDatas");
            }
        }



        /// <summary>
        /// LoadView may set this to null when no type matches m_strTypeNo, and CheckContent then
        /// blocks saving.
        /// </summary>
        public base_hand_type SelectTypeItem
        {
            get
            {
                return m_SelectTypeItem;
            }
            set
            {
                m_SelectTypeItem = value;
                OnPropertyChanged("SelectTypeItem");
            }
        }


        public base_room_area SelectAreaItem
        {
            get
            {
                return m_AreaItem;
            }
            set
            {
                m_AreaItem = value;
                OnPropertyChanged("SelectAreaItem");
            }
        }

        #endregion

        /// <summary>
        /// 类型ID初始化变量
        /// </summary>
        public string m_strTypeNo;

        /// <summary>
        /// 点击进入当前页面
        /// </summary>
        /// <param name="pNo">点击的当前类型的ID为多少</param>
        public HandInfoBatchAdd(string pNo)
            : this()
        {
            // Chaining to this() runs InitializeComponent first, and Loaded fires later, so
            // LoadView already sees this value when it selects the type.
            m_strTypeNo = pNo;

        }


        /// <summary>
        /// 初始化
        /// </summary>
        public HandInfoBatchAdd()
        {
            m_strTypeNo = null;
            InitializeComponent();
            // Bindings in the XAML resolve against the properties declared in this class.
            this.DataContext = this;
        }

        #region 界面加载
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The combo's index itself is stored as i_zdxf on each record, so index 0 and 1 map to
            // these two entries in this order. Setting SelectedIndex raises SelectionChanged,
            // which collapses the extra panel.
            comboxDiXiaoType.Items.Add("按时");
            comboxDiXiaoType.Items.Add("不足按时");
            comboxDiXiaoType.SelectedIndex = 0;
            LoadView();
        }



        /// <summary>
        /// 界面加载
        /// </summary>
        private void LoadView()
        {
            try
            {
                // With no m_strTypeNo the first type is preselected; otherwise the type whose v_no
                // equals it is chosen, which gives null if none match.
                TypeDatas = HandManager.Instance.GetHandTypeModelList();
                if (TypeDatas != null && TypeDatas.Count > 0)
                {


                    if (string.IsNullOrEmpty(m_strTypeNo))
                    {
                        //如果点击的类型ID为空则初始化类型，否则修改类型ID
                        SelectTypeItem = TypeDatas.FirstOrDefault();
                    }
                    else
                    {
                        //下拉框列表格式化
                        SelectTypeItem = (from q in TypeDatas where q.v_no == m_strTypeNo select q).FirstOrDefault();


                    }

                }

                // The first area is preselected so a default is always available when the list is
                // not empty.
                AreaDatas = RoomInfoManager.Instance.GetRoomAreaModelList();
                if (AreaDatas != null && AreaDatas.Count > 0)
                {
                    SelectAreaItem = AreaDatas.FirstOrDefault();
                }


            }
            catch (Exception ex)
            {
                // Failures are only logged, preferring the inner exception's message; the lists
                // may stay null and CheckContent then rejects saving.
                string strMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "系统提示:录入内容信息失败，请联系管理员。" + strMsg, ex);
            }
        }

        #endregion

        #region 手牌批量录入
        /// <summary>
        /// 手牌批量录入
        /// </summary>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            //计算起始数目
            int nstart = 0, nEnd = 0, count = 0;
            // On success nstart, nEnd and count hold the parsed range and the optional digit
            // count, which stays 0 when that field is empty.
            if (!CheckContent(ref nstart, ref nEnd, ref count))
            {
                return;
            }
            string strPre = this.txtNoPrefix.Text.Trim();//前缀
            string strLen = null;
            // Builds one '0' per character of the trimmed start text, so the start text's width
            // becomes the minimum digit width. For example, "001" gives "000".
            for (int i = 0; i < this.txtStartNo.Text.Trim().Length; i++)
            {
                strLen = strLen + "0";
            }
            //防止出现11:02这种的格式问题 如果有起始呢只能0002
            if (strPre.Length > 0)
            {
                // With a prefix, the pattern puts the prefix before the zero-padded number: prefix
                // "A", pattern "000" and number 5 give "A005".
                strLen = "{0}{1:" + strLen + "}" + "";
            }
            else
            {
                // Without a prefix, the number alone is padded, so "{0:000}" formats 5 as "005".
                strLen = "{0:" + strLen + "}" + "";
            }
            string strX = this.textboxCabinetlockISN.Text.Trim();
            string[] arrLock = null;
            if (!string.IsNullOrEmpty(strX))
            {
                // Any entry of the comma-separated list that occurs as a substring of a generated
                // number causes that number to be skipped.
                arrLock = strX.Split(',');
            }


            string strMsg = null;
            int notaddcount = 0;
            // All control values are read here, before the task starts, because WPF controls may
            // only be touched from the UI thread.
            this.LoadingMask.Visibility = Visibility.Visible;
            LoadingMask.TextBlockShowText.Text = "手牌批量生成新增中...";
            //名称
            string strName = this.txtNamePrefix.Text.Trim();
            //区域
            var hand_area = SelectAreaItem;
            var hand_type = SelectTypeItem;
            string strMsa = this.TextBoxMark.Text.Trim();
            decimal dec_mfj = textboxMfjMoney.InputValue;

            //抵消信息
            int dixiaostype = comboxDiXiaoType.SelectedIndex;
            decimal dec_dixiaomoney = textboxDiXiaoMoney.InputValue;
            int zheke = TzxCheckBoxDiXiaoZheKou.IsChecked == true ? 1 : 0;
            int min = (int)textboxDiXiaoMinute.InputValue;

            // strMsg and notaddcount are captured by the lambda and modified on the worker thread.
            // The dispatcher callback then reads notaddcount and reuses strMsg.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    // The range is inclusive at both ends, so start 1 and end 10 attempt ten
                    // numbers.
                    for (int i = nstart; i <= nEnd; i++)
                    {
                        base_hand_info bhandinfo = new base_hand_info();
                        #region 赋值
                        //添加功能需要进行检查是否有重复的数据
                        if (strPre.Length > 0)
                        {
                            if (count > 0)
                            {
                                // An explicit digit count sets the total length including the
                                // prefix. For example, prefix "A", count 4 and i = 5 give "A" +
                                // "005".
                                strMsg = strPre + i.ToString().PadLeft(count - strPre.Length, '0');
                            }
                            else
                            {
                                // With no digit count, the width comes from the start text through
                                // the pattern built above.
                                strMsg = string.Format(strLen, strPre, i);
                            }

                        }
                        else
                        {
                            // PadLeft with count 0 leaves the string unchanged. Start "01", count
                            // 4 and i = 7 give "07" and then "0007".
                            strMsg = string.Format(strLen, i);
                            //通过字符串补全
                            strMsg = strMsg.PadLeft(count, '0');
                        }
                        //绑定仅到柜锁如果有直接就跳过
                        if (arrLock != null && arrLock.Length > 0)
                        {
                            // The check is a substring test, so an entry "4" excludes 4, 14, 40
                            // and so on.
                            var isBreak = false;
                            //循环绑定
                            foreach (var s in arrLock)
                            {
                                //是否包含
                                if (strMsg.Contains(s))
                                {
                                    isBreak = true;
                                    break;
                                }
                            }
                            if (isBreak) continue;
                        }
                        //检测数据库是否有重复的
                        if (HandManager.Instance.isGetISNHandModel(strMsg))
                        {
                            //获取不能新增的数量
                            notaddcount++;
                            // Numbers already stored are counted rather than added, and the count
                            // decides which log message is written at the end.
                            continue;
                        }
                
                        //缺他钱的信息先不管，留几个字段
                        bhandinfo.f_dd_money = bhandinfo.f_fwf_money = bhandinfo.f_room_money = bhandinfo.f_sp_money = 0;
                        bhandinfo.i_disable = 0;
                        bhandinfo.i_fwf_ztsc = 0;
                        bhandinfo.i_jfgz_pk = 0;
                        bhandinfo.i_jfsc = 0;
                        // Operator, area and type are copied from the current user and the
                        // selections captured before the task started.
                        bhandinfo.i_operater_pk = PublicVariables.CurrentUser.pk;
                        bhandinfo.i_room_area_pk = hand_area.pk;
                        bhandinfo.i_room_pk = 0;
                        bhandinfo.i_sort_num = 0;
                        bhandinfo.i_status = 0;
                        bhandinfo.i_type_pk = hand_type.pk;
                        bhandinfo.i_zhuanzhang = 0;
                        bhandinfo.i_ztjf = 0;
                        bhandinfo.i_ztsc = 0;
                        bhandinfo.t_create_time = System.DateTime.Now;
                        bhandinfo.t_deal_time = System.DateTime.Now;
                        bhandinfo.t_zanting_time = System.DateTime.Now;
                        bhandinfo.v_cabinet_lock_card_isn = "";
                        bhandinfo.v_cabinet_lock_isn = "";
                        bhandinfo.v_dd_no = "";
                        bhandinfo.v_hand_isn = "";
                        bhandinfo.v_jfgz_name = "";
                        // The name is the generated number, preceded by the name prefix when one
                        // was entered.
                        if (string.IsNullOrEmpty(strName))
                        {
                            bhandinfo.v_name = strMsg;
                        }
                        else
                        {
                            bhandinfo.v_name = strName + strMsg;
                        }

                        bhandinfo.v_no = strMsg;
                        bhandinfo.v_operater = PublicVariables.CurrentUser.v_name;
                        bhandinfo.v_remark = strMsa;
                        bhandinfo.v_room_area_name = hand_area.v_name;
                        bhandinfo.v_room_name = "";
                        bhandinfo.v_room_no = "";
                        bhandinfo.v_type_name = hand_type.v_name;
                        bhandinfo.v_zuhao_no = "";
                        bhandinfo.f_mfj_money = dec_mfj;
                        // Overwrites the earlier zero so the sort number follows the numeric value
                        // of the generated v_no.
                        bhandinfo.i_sort_num = bhandinfo.v_no.ConvertStringToInt();

                        //抵押信息

                        bhandinfo.i_zdxf = dixiaostype;
                        bhandinfo.f_zdxf_money = dec_dixiaomoney;
                        bhandinfo.i_zdxf_dz = zheke;
                        bhandinfo.i_zdxf_free_min = min;
                        bhandinfo.f_kt_zdxf_money = 0;
                        #endregion
                        // Each record is stored and then passed by its number to the web service,
                        // one at a time. An exception here ends the loop, and records already
                        // added stay added.
                        HandManager.Instance.AddHand(bhandinfo);

                        //手牌哦册新增
                        WebServiceManager.Instance.AddHandInfo(bhandinfo.v_no);
                    }

                    // Marshals back to the UI thread at background priority, because the mask, the
                    // logger call and Close belong to the window.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        
                            this.LoadingMask.Visibility = Visibility.Collapsed;
                        strMsg = "";
                        // Only numbers skipped as already stored are counted here; numbers
                        // excluded by the lock list are not.
                        if (notaddcount == 0)
                        {
                            strMsg = string.Format("用户{0}/{1}手牌批量生成新建操作,全部新增成功。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        }
                        else
                        {
                            strMsg = string.Format("用户{0}/{1}手牌批量生成新建操作,未添加{2}条。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, notaddcount);
                        }
                        SystemLogger.InsertLoggerToSystem("手牌批量生成日志", strMsg, 0);
                        // The window closes only after the whole range was processed without an
                        // exception.
                        this.Close();
                    }));


                   


                }

                catch
                {
                    // On any exception the mask is hidden but nothing is logged and the window
                    // stays open.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        this.LoadingMask.Visibility = Visibility.Collapsed;

                    }));

                }
            });
        }


        #region 检测代码
        /// <summary>
        /// Checks run in order and stop at the first failure with a warning box. nStart, nEnd and
        /// count are written back through ref only as far as the checks get.
        /// </summary>
        private bool CheckContent(ref int nStart, ref int nEnd, ref int count)
        {
            //1.编号检查
            if (string.IsNullOrEmpty(this.txtStartNo.Text.Trim()))
            {
                MessageBoxHelper.MessageBoxWarning("系统提示:请输入起始编号！", "提示");
                return false;
            }
            if (string.IsNullOrEmpty(this.txtEndNo.Text.Trim()))
            {
                MessageBoxHelper.MessageBoxWarning("系统提示:请输入结束编号！", "提示");
                return false;
            }
            if (SelectAreaItem == null)
            {
                MessageBoxHelper.MessageBoxWarning("系统提示:请选择手牌区域！", "提示");
                return false;
            }
            if (SelectTypeItem == null)
            {
                MessageBoxHelper.MessageBoxWarning("系统提示:请选择手牌类型！", "提示");
                return false;
            }
            //2.编号数大小判定
            nStart = ToolsFunction.stringToInt(this.txtStartNo.Text.Trim());
            // The numeric comparison uses the parsed values, not the text, so "009" and "10"
            // compare as 9 and 10.
            nEnd = ToolsFunction.stringToInt(this.txtEndNo.Text.Trim());
            if (nStart > nEnd)
            {
                MessageBoxHelper.MessageBoxWarning("系统提示:起始编号不能大于结束编号！", "提示");
                return false;
            }
            if (!string.IsNullOrEmpty(this.textboxNoCount.Text.Trim()))
            {
                //3.编号位数检查
                int n5 = 0;
                // The digit count must be at least the number of digits in the end number. End 120
                // has three digits, so a count of 2 is rejected and a count of 3 or more passes.
                count = ToolsFunction.stringToInt(this.textboxNoCount.Text.Trim());
                if (count < n5 + nEnd.ToString().Length)
                {
                    MessageBoxHelper.MessageBoxWarning("系统提示:编号的位数不能少于" + count.ToString() + "位！", "提示");
                    return false;
                }
            }
            return true;
        }

        #endregion

        #endregion

        #region 抵消切换下拉框
        private void comboxDiXiaoType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 hides the panel of extra offset fields, and any other index shows it.
            if (comboxDiXiaoType.SelectedIndex == 0)
            {
                WrapPanelDiXiao.Visibility = Visibility.Collapsed;
            }
            else
            {
                WrapPanelDiXiao.Visibility = Visibility.Visible;
            }
        }
        #endregion
    }
}
