/*
 * Shows one billing rule's details in a WPF user control. LoadInfo resets the labels to their
 * captions with Clear, fetches the rule by key from TimeRulesManager and appends its values to
 * each caption. Depending on the rule's i_jfgz_type, it then calls LoadSessionRules,
 * LoadExceedRules and LoadServiceFee, which write text into wrapSessionAll, txtBkBeyond and
 * txtBkService. Those helpers read the rule from m_jfgzModel, so LoadInfo must set it before
 * calling them. FormatString shows hours of 24 or more as next-day values in the time ranges.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using FenteTia.Controls.Labels;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.TimingRulesUserControl
{
    /// <summary>
    /// TimingRulesInfoCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class TimingRulesInfoCtrl : UserControl
    {
        /// <summary>
        /// 计费规则模型
        /// </summary>
        public base_time_rules m_jfgzModel;
        public TimingRulesInfoCtrl()
        {
            this.InitializeComponent();
            // The model starts as an empty instance so the field is not null before the first
            // LoadInfo call.
            m_jfgzModel = new base_time_rules();



        }



        /// <summary>
        /// 清理
        /// </summary>
        public void Clear()
        {
            // Each label is reset to its bare caption because LoadInfo appends values with +=;
            // without this, a second load would add new values after the old ones. Clear leaves
            // txtBkBeyond, txtBkService, wrapSessionAll and the visibility of every element
            // unchanged.
            this.labTimingName.Content = "计费规则名称：";
            this.labCreateTime.Content = "创建时间：";
            this.labCap.Content = "封顶设置：";
            this.labMinimum.Content = "最低消费：";
            this.labOpenDiscounts.Content = "开台低消：";
            this.labTimingType.Content = "计费类型：";
            this.labelDiscount.Content = "会员折扣：";

            this.labelhyjf.Content = "会员积分：";
            this.labelKimsVolume.Content = "点鸡翅：";
        }
        /// <summary>
        /// 加载计费规则信息
        /// </summary>
        /// <param name="pk"></param>
        public void LoadInfo(int pk)
        {
            // An exception from the data lookup or from formatting is logged in the catch and not
            // rethrown, so the labels can stay partly filled.
            try
            {
                Clear();
                // The helpers called below read this field rather than taking the model as a
                // parameter.
                m_jfgzModel = TimeRulesManager.Instance.getJfgzModel(pk);

                // With no rule found, the labels keep their bare captions, while the session,
                // overtime and service fee areas keep whatever an earlier load put there.
                if (m_jfgzModel==null)
                {
                    return ;
                }
              
                // Content is an object, so += concatenates the caption and the value into a
                // string.
                this.labTimingName.Content += m_jfgzModel.v_name;
                if (m_jfgzModel.t_create_time.HasValue)
                {
                    // Only the date part is shown, in yyyy-MM-dd form; without a value the caption
                    // stays bare.
                    this.labCreateTime.Content += m_jfgzModel.t_create_time.Value.ToString("yyyy-MM-dd");
                }

                // A rule whose pk is 0 hides the creation time label, and any other pk shows it
                // again after an earlier hide.
                if (m_jfgzModel.pk==0)
                {
                    this.labCreateTime.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.labCreateTime.Visibility = Visibility.Visible;
                }

                // i_fyfd equal to 0 shows "无"; any other value shows the amount in f_fyfd_money.
                if (m_jfgzModel.i_fyfd==0)
                {
                    this.labCap.Content += "无";
                }
                else
                {
                    this.labCap.Content += m_jfgzModel.f_fyfd_money.ToString();
                }

                if (m_jfgzModel.i_xs_zdxf==0)
                {
                    this.labMinimum.Content += "无";
                }
                else
                {
                    this.labMinimum.Content += "不限";
                }

                
                // For example, i_ktfz 2 and f_ktfz_money 30 give "2本，30元/本".
                this.labOpenDiscounts.Content += string.Format("{0}本，{1}元/本", m_jfgzModel.i_ktfz , m_jfgzModel.f_ktfz_money);

                // For these three flags only the value 1 shows "是"; 0 and every other value show
                // "否".
                this.labelDiscount.Content += m_jfgzModel.i_jfgz_discount == 1 ? "是" : "否";
                this.labelhyjf.Content += m_jfgzModel.i_hy_jf == 1 ? "是" : "否";
                this.labelKimsVolume.Content += m_jfgzModel.i_djj == 1 ? "是" : "否";
                // chachujifei is made visible again on every load; only subtypes 1 and 2 of
                // billing type 3 hide it below.
                chachujifei.Visibility = Visibility.Visible;

                // Types 0, 1 and 4 show a single rate and hide wrapSession, while types 2 and 3
                // list time segments. A type value not listed here adds no type text and calls
                // none of the loaders, so the session, overtime and fee areas keep their earlier
                // content.
                switch (m_jfgzModel.i_jfgz_type)
                {
                    case 0:
                        // For example, f_mxs_money 0.5 gives " 0.5元/分钟".
                        this.labTimingType.Content += string.Format(" {0}元/分钟", m_jfgzModel.f_mxs_money);
                        LoadExceedRules(pk);

                        LoadServiceFee(pk);
                        wrapSession.Visibility = Visibility.Hidden;
                        break;
                    case 1:
                        this.labTimingType.Content += string.Format(" 按{0}{1}元计费", m_jfgzModel.i_bd_xs, m_jfgzModel.f_bd_xs_money);
                        LoadExceedRules(pk);
                        LoadServiceFee(pk);
                        wrapSession.Visibility = Visibility.Hidden;
                        break;
                    case 2:
                        //时段计费
                        this.labTimingType.Content += " 时段计费";
                        wrapSessionAll.Children.Clear();
                        wrapSession.Visibility = Visibility.Visible;
                        LoadSessionRules(pk);
                        LoadExceedRules(pk);
                        LoadServiceFee(pk);
                        break;
                    case 3:
                        
                        // i_fsdjf_type picks the subtype; a value other than 0, 1 or 2 adds no
                        // type text and loads nothing. wrapSession is not set in this branch, so
                        // it becomes visible only if LoadSessionRules finds segments.
                        switch (m_jfgzModel.i_fsdjf_type)
                        {
                            case 0:
                                this.labTimingType.Content += " 分钟营销";
                                LoadSessionRules(pk);
                                LoadExceedRules(pk);
                                LoadServiceFee(pk);
                                break;
                            case 1:
                                this.labTimingType.Content += " 分钟营销加点";
                                LoadSessionRules(pk);
                                LoadExceedRules(pk);
                                LoadServiceFee(pk);
                                chachujifei.Visibility = Visibility.Hidden;
                                break;
                            case 2:
                                this.labTimingType.Content += " 逐分钟累加";
                                LoadSessionRules(pk);
                                LoadExceedRules(pk);
                                chachujifei.Visibility =Visibility.Hidden;
                                LoadServiceFee(pk);
                                break;
                        }

                        break;
                    case 4:
                        // For example, i_fz_mfz 15 and f_fz_mfz_money 10 give " 按15分钟/10元计费".
                        this.labTimingType.Content += string.Format(" 按{0}分钟/{1}元计费", m_jfgzModel.i_fz_mfz, m_jfgzModel.f_fz_mfz_money);
                        LoadExceedRules(pk);
                        LoadServiceFee(pk);
                        wrapSession.Visibility = Visibility.Hidden;
                        break;

                }

            }
            catch (Exception er)
            {

                // The inner exception's message is logged when there is one; otherwise the
                // exception's own message is used. The exception itself is passed along as well.
                string message = er.InnerException == null ? er.Message : er.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(TimingRulesInfoCtrl), "捕捉到的错误"+message, er);
               
            }
        }

        /// <summary>
        /// 加载计费规则时间段
        /// </summary>
        private void LoadSessionRules(int e)
        {

            //每次加载首先把所有控件清空
            wrapSessionAll.Children.Clear();

            //加载时段计费
            List<base_time_rules_session> sessionList = TimeRulesManager.Instance.getCCModelList(e);
            // With no segments, the panel stays empty and wrapSession keeps the visibility the
            // caller gave it.
            if (sessionList.Count == 0)
            {
                return;
              
            }
            // n numbers the segment lines from 1, in the order the manager returns them.
            int n = 1;
            // Only the first segment's i_cclx decides whether a summary line goes before the
            // numbered segment lines.
            if (sessionList[0].i_cclx == 2)
            {
                string strw = "";
                strw += string.Format("按{0}{1}元计费。", m_jfgzModel.i_bd_xs, m_jfgzModel.f_mxs_money);

                var labPj = new LabelDot();
                labPj.FontFamily = new FontFamily("微软雅黑");
                // The label width is copied from wrapSession, and the margin puts 10 units of
                // space above and below each line.
                labPj.Width = wrapSession.Width;
                labPj.Content = strw;
                labPj.Margin = new Thickness(0, 10, 0, 10);
                wrapSessionAll.Children.Add(labPj);
            }

            // Visibility is set here only after at least one segment was found.
            wrapSession.Visibility = Visibility.Visible;
            foreach (var item in sessionList)
            {
                string str = "";
                str = str + "时段" + n.ToString() + "：";
                n++;



                // i_cclx decides which amount fields are shown. An unmatched value leaves only the
                // "时段n：" prefix on that line.
                switch (item.i_cclx)
                {
                    case 0:
                        // For example, i_start 22, i_end 26 and f_xsd_money 1 give "按22：00-次日2：00
                        // 1元/分钟", because FormatString turns 26 into "次日2".
                        str += string.Format("按{0}：00-{1}：00 {2}元/分钟", FormatString(item.i_start.Value), FormatString(item.i_end.Value), item.f_xsd_money);
                        break;
                    case 1:
                        str += string.Format("按{0}：00-{1}：00 {2}元/分钟", FormatString(item.i_start.Value), FormatString(item.i_end.Value), item.f_mxs_money);
                        break;
                    case 2:
                        str += string.Format("按{0}：00-{1}：00 按{2}小时计费共计{3}元", FormatString(item.i_start.Value), FormatString(item.i_end.Value), item.i_xsd, item.f_xsd_money);
                        break;
                    case 3:
                        str += string.Format("按{0}：00-{1}：00 {2}分钟/{3}元计费", FormatString(item.i_start.Value), FormatString(item.i_end.Value), item.i_fzd, item.f_fzd_money);
                        break;

                }





                // Each segment gets its own label, added in list order after the optional summary
                // line.
                var labPj = new LabelDot();
                labPj.FontFamily = new FontFamily("微软雅黑");
                labPj.Width = wrapSession.Width;
                labPj.Content = str;
                labPj.Margin = new Thickness(0, 10, 0, 10);
                wrapSessionAll.Children.Add(labPj);



            }
           
        }

        /// <summary>
        /// 加载超出计费规则
        /// </summary>
        private void  LoadExceedRules(int e)
        {

            //获取超出规则
            List<base_time_rules_exceed_billing> exceedList = TimeRulesManager.Instance.getCcjfModelList(e);
            // With no overtime entries, txtBkBeyond is emptied and the method returns.
            if (exceedList == null || exceedList.Count == 0)
            {
                // The text is emptied here so that overtime text from an earlier rule does not
                // stay on screen.
                txtBkBeyond.Text = "";
                return;
            }
            // The three parts are joined at the end. Branches that need only a leading phrase
            // leave the other two empty.
            string strAll = "";
            string periodText = "";
            string totalText = "";


            // Only the first entry of exceedList is read, and the branch follows that entry's own
            // i_jfgz_type. An unmatched type leaves all three parts empty, so txtBkBeyond ends up
            // empty.
            switch (exceedList[0].i_jfgz_type)
            {
                case 0:
                    if (exceedList[0].i_cc_lx == 0)
                    {
                        strAll = "按分钟营销计费，";

                    }
                    else
                    {
                        strAll = "按逐分钟累加计费，";
                        // For example, i_ccfz_start 20, i_ccfz_end 24 and i_fzjf 30 give
                        // "20：00-24：00时段，每30分钟收取1次超出费用，". These hours are printed raw, without
                        // FormatString.
                        periodText = string.Format("{0}：00-{1}：00时段，每{2}分钟收取1次超出费用，", exceedList[0].i_ccfz_start, exceedList[0].i_ccfz_end, exceedList[0].i_fzjf);
                        
                        totalText = string.Format("共计{0}元。", exceedList[0].i_ccfz_end);

                    }
                    break;

                case 1:

                    if (exceedList[0].i_cc_lx == 0)
                    {
                        strAll = "按分钟营销计费，";
                    }
                    else
                    {
                        // The unit count comes from the rule model, while the amount comes from
                        // the overtime entry.
                        strAll = string.Format("按{0}{1}元计费，", m_jfgzModel.i_bd_xs, exceedList[0].f_cc_mxs_money);
                        periodText = string.Format("{0}：00-{1}：00时段，每{2}分钟收取1次超出费用，", exceedList[0].i_ccfz_start, exceedList[0].i_ccfz_end, exceedList[0].i_fzjf);
                        totalText = string.Format("共计{0}元。", exceedList[0].i_ccfz_end);
                    }


                    break;

                case 2:
                    //时段计费

                    switch (exceedList[0].i_bc_cc_lx)
                    {
                        case 0:
                            strAll = string.Format("超出{0}分钟内免费，", exceedList[0].i_bc_fzn_free);
                            break;
                        case 1:
                            strAll = string.Format("按逐分钟累加计费每分钟{0}元，", exceedList[0].f_cc_mxs_money);
                            break;
                        case 2:
                            strAll = string.Format("按分钟营销计费每分钟{0}元，", exceedList[0].f_bc_mxs_fzd_money);
                            periodText = string.Format("{0}：00-{1}：00时段，每{2}分钟收取1次超出费用，", exceedList[0].i_ccfz_start, exceedList[0].i_ccfz_end, exceedList[0].i_fzjf);
                            totalText = string.Format("共计{0}元。", exceedList[0].i_ccfz_end);

                            break;

                    }

                    break;
                case 3:

                    // i_fsdjf_type 2 is checked first, then 0, then 1. Any other value leaves the
                    // text empty.
                    if (exceedList[0].i_fsdjf_type == 2)
                    {
                        strAll = string.Format("{0}分钟/{1}元封顶,", exceedList[0].i_cc_fzn, exceedList[0].f_cc_fzn_mfz_money);
                    }
                    else
                    {
                        if (exceedList[0].i_fsdjf_type == 0)
                        { 



                        if (exceedList[0].i_cc_lx == 0)
                        {
                            strAll = "按分钟营销计费，";

                        }
                        else
                        {
                            strAll = "按逐分钟累加计费，";
                            periodText = string.Format("{0}：00-{1}：00时段，每{2}分钟收取1次超出费用，", exceedList[0].i_ccfz_start, exceedList[0].i_ccfz_end, exceedList[0].i_fzjf);
                            totalText = string.Format("共计{0}元。", exceedList[0].i_ccfz_end);

                        }
                    }
                   else
                        {
                        if (exceedList[0].i_fsdjf_type == 1)
                        {
 

                            // Both branches use the same leading phrase and differ only in whether
                            // the period and total parts are added.
                            if (exceedList[0].i_cc_lx == 0)
                            {
                                strAll = "按分钟营销加点计费，";

                            }
                            else
                            {
                                strAll = "按分钟营销加点计费，";
                                periodText = string.Format("{0}：00-{1}：00时段，每{2}分钟收取1次超出费用，", exceedList[0].i_ccfz_start, exceedList[0].i_ccfz_end, exceedList[0].i_fzjf);
                                totalText = string.Format("共计{0}元。", exceedList[0].i_ccfz_end);
                                }


                            }
                        }

                    }
                    break;
                case 4:


                    // i_cc_lx 0 describes grouped billing followed by a per-unit overtime rate.
                    // Any other value describes a per-period overtime charge.
                    if (exceedList[0].i_cc_lx == 0)
                    {
                        strAll = string.Format("{0}分钟/{1}元分组计费,超出", exceedList[0].i_cc_fzn, exceedList[0].f_cc_fzn_mfz_money);
                        // string.Format ignores arguments that have no placeholder, so only
                        // i_cc_mfz and f_cc_mfz_money appear here.
                        periodText = string.Format("每{1}分钟/{2}元计费", exceedList[0].i_cc_fzn, exceedList[0].i_cc_mfz, exceedList[0].f_cc_mfz_money);

                    }
                    else
                    {
                        strAll = string.Format("{0}分钟/{1}元,计费超出", exceedList[0].i_cc_mfz.ToString(), exceedList[0].f_cc_fzn_mfz_money.ToString());
                        periodText = string.Format("{0}：00-{1}：00时段，每{2}分钟收取1次超出费用，", exceedList[0].i_ccfz_start, exceedList[0].i_ccfz_end, exceedList[0].i_fzjf);
                        totalText = string.Format("共计{0}元。", exceedList[0].i_ccfz_end);

                    }


                    break;

            }

            

            // The text is assigned in one step, so an unmatched branch above results in an empty
            // string.
            txtBkBeyond.Text=strAll+ periodText+ totalText;
        }

        /// <summary>
        /// 加载服务费规则
        /// </summary>
        private void LoadServiceFee(int e)
        {
            // Like the overtime text, the service fee text is built from a leading phrase plus
            // optional period and total parts.
            string strSerAll = "";
            string servicePeriodText = "";
            string serviceTotalText = "";
            //0不收取
            if (m_jfgzModel.i_xs_fwf == 0 || string.IsNullOrEmpty(m_jfgzModel.i_xs_fwf.ToString()) == true)
            {
                // When no service fee applies, the text is "无" and no fee entries are fetched.
                strSerAll = "无";
            }
            else
            {
                // Fee entries are looked up only when the rule charges a service fee.
                List<base_time_rules_fee> feeList = TimeRulesManager.Instance.getFwfModelList(e);
                // With no fee entries, txtBkService is emptied and the method returns.
                if (feeList.Count == 0)
                {
                    // Clearing here stops fee text from an earlier rule from staying on screen.
                    txtBkService.Text = "";
                    return;
                }

                // Only the first fee entry is read. i_fwf_lx 0 gives a single phrase, and any
                // other value adds the period and total parts.
                if (feeList[0].i_fwf_lx == 0)
                {
                    // Three placeholders take the start, the formatted end and f_fwf_mmfz_money. The
                    // third argument is not used by the format.
                    strSerAll = string.Format("前{0}分钟/{1}{3}元文明费", feeList[0].i_fwf_start, FormatString(feeList[0].i_fwf_end.Value), feeList[0].i_fwf_mmfz, feeList[0].f_fwf_mmfz_money);
                }
                else
                {
                    // For example, i_fwf_start 0, i_fwf_end 25 and f_fwf_mxs_money 100 give
                    // "前0-次日1时消费金额超100元".
                    strSerAll = string.Format("前{0}-{1}时消费金额超{2}元", feeList[0].i_fwf_start, FormatString(feeList[0].i_fwf_end.Value), feeList[0].f_fwf_mxs_money);
                    servicePeriodText = string.Format("{0}：00-{1}：00时段，每{2}分钟收取1次文明费，", feeList[0].i_fwf_fz_start, feeList[0].i_fwf_fz_end, feeList[0].i_fzjf);
                    serviceTotalText = string.Format("共计{0}元。", feeList[0].i_fwf_fz_end);
                }




            }

            // The three parts are joined in order; when no fee applies, only "无" is shown.
            txtBkService.Text=strSerAll+ servicePeriodText + serviceTotalText;
        }









        /// <summary>
        /// 24点及以后的小时显示为次日
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public string FormatString(int time)
        {
            // 24 is subtracted once, so 26 becomes "次日2" and 24 becomes "次日0". Values below 24,
            // negative ones included, are returned as plain numbers.
            if (time>=24)
            {
                time =time-24;
                return "次日" + time.ToString();
            }
            return time.ToString();
        }


    }
}
