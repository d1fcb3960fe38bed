/*
 * Supplies WPF binding converters that turn stored codes, ids, member card numbers and image bytes
 * into display text or an image. Several of them take an int id, look it up in a shared dictionary
 * on PublicVariables that must already be filled when binding runs, and return a name or price
 * string, or an empty string when the value is not an int or has no entry. In MemPreferentialType,
 * DiscountLimitConverter and MemTypeFieldConverter, the binding's ConverterParameter chooses which
 * field or enum is read. The two multi-value converters use a leading integer flag to choose
 * between the other bound values. Conversion runs one way only: each ConvertBack either throws
 * NotSupportedException or returns false.
 */
using System;
using System.Windows.Data;

namespace VeltaVia.Modules.Converter
{
    /// <summary>
    /// Maps a numeric state code to one of three fixed keys. A null value gives an empty string.
    /// Codes 1 and 2 get their own keys, and 0 and every other code share "State0", so 5 also gives
    /// "State0".
    /// </summary>
    internal class StateTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return "";
            }
            // Parsing the value's text instead of unboxing it lets a boxed int and a numeric
            // string behave the same: both 2 and "2" give "State2".
            int state = int.Parse(value.ToString());
            if (state == 0)
            {
                return "State0";
            }
            else if (state == 1)
            {
                return "State1";
            }
            else if (state == 2)
            {
                return "State2";
            }
            // Codes outside 0 to 2, such as -1 or 7, end here and show the same key as state 0.
            return "State0";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Shows a department's name for a department id, using the shared dicDepartInfoAll dictionary.
    /// </summary>
    public class DepartmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int departmentId = 0;
            // Only a boxed int is accepted, so a long, a short or a numeric string gives an empty
            // string and no lookup is done.
            if (value is int)
            {
                departmentId = (int)value;
            }
            else
            {
                return "";
            }
            try
            {
                // The dictionary indexer throws for an id that has no entry. The catch below turns
                // that into an empty string, so id 0 or an unknown id shows blank.
                GarviTro.base_department_info di = VeltaVia.Modules.StaticVariables.PublicVariables.dicDepartInfoAll[departmentId];
                // An entry can exist but hold null. That case also shows blank and does not fault
                // on v_name.
                if (di == null)
                {
                    return "";
                }
                return di.v_name;
            }
            catch
            {
                return "";
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Turns an image stored as bytes into an image source through
    /// ImageSourceHelper.ByteArrayToBitmapImage.
    /// </summary>
    public class MemImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            byte[] imagebyte = null;
            // A value that is not a byte array is not converted. Null is passed on to the helper,
            // and the helper decides what a null input shows.
            if (value is byte[])
                imagebyte = value as byte[];
            return VeltaVia.Modules.Common.ImageSourceHelper.ByteArrayToBitmapImage(imagebyte);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// 公历生日转换
    /// </summary>
    public class MemBirthdayConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects at least three bound values. value[0] is an int flag; value[1] and value[2] are
        /// two prepared birthday strings. A flag of 0, or a first value that is not an int, selects
        /// value[1]. Any other flag selects value[2]. For example, (0, "a", "b") gives "a" and
        /// (1990, "a", "b") gives "b".
        /// </summary>
        public object Convert(object[] value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            string str = "";
            int year = 0;
            if (value[0] is int)
                year = (int)value[0];
            if (year == 0)
            {
                // If the chosen slot does not hold a string, the result stays empty; the code does
                // not fall back to the other slot.
                if (value[1] is string)
                {
                    string birthday = (string)value[1];
                    str = birthday;
                }
            }
            else
            {
                if (value[2] is string)
                {
                    string birthday2 = (string)value[2];
                    str = birthday2;
                }
            }
            return str;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Treats the bound value as a member card number and loads that member's type through
    /// MemberProfileManager.getLxModel. It then describes the type's discount setting. The
    /// ConverterParameter chooses what is shown. "V_DiscountType", which is also the default when
    /// no string parameter is given, shows Chinese names for the discount kind. "V_Discount" shows
    /// English keys for the kind. Any other string shows the discount's detail: a price tier, a
    /// fixed rate or a plan name.
    /// </summary>
    public class MemPreferentialType : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str = "";
            string discountlabel = "V_DiscountType";
            if (parameter is string)
            {
                discountlabel = parameter.ToString();
            }
            string v_hykh = (string)value;
            GarviTro.mem_type mt = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxModel(v_hykh);
            // An unknown card number gives a null type, and the converter shows an empty string
            // for every parameter choice.
            if (mt == null)
            {
                return str;
            }
            // The parameter is compared exactly, including case, so "v_discount" falls through to
            // the detail branch.
            if (discountlabel == "V_DiscountType")
            {
                switch ((GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes)mt.i_youhui_type)
                {
                    case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesNone:
                        str = "无优惠";
                        break;
                    case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesSpecialOffer:
                        str = "会员价折扣";
                        break;
                    case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesFixedDiscount:
                        str = "固定折扣";
                        break;
                    case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesPlanDiscount:
                        str = "折扣方案";
                        break;
                    default:
                        break;
                }
            }
            else if (discountlabel == "V_Discount")
            {
                switch ((GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes)mt.i_youhui_type)
                {
                    // In this English-key branch, the no-discount case still returns the Chinese
                    // label used by the first branch.
                    case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesNone:
                        str = "无优惠";
                        break;
                    case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesSpecialOffer:
                        str = "MemberPricesDiscounts";
                        break;
                    case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesFixedDiscount:
                        str = "FixedDiscounts";
                        break;
                    case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesPlanDiscount:
                        str = "DiscountPackages";
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Detail branch: shows a value specific to each discount kind, and an empty string
                // for no discount or for an undefined kind.
                GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes mdt
                    = (GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes)mt.i_youhui_type;
                switch (mdt)
                {
                    case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesNone:
                        str = "";
                        break;
                    case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesSpecialOffer:
                        // Member price tiers 0, 1 and 2 map to three labels. Any other tier leaves
                        // the result empty.
                        if (mt.i_hy_price_type == 0)
                        {
                            str = "会员价1";
                        }
                        else if (mt.i_hy_price_type == 1)
                        {
                            str = "会员价2";
                        }
                        else if (mt.i_hy_price_type == 2)
                        {
                            str = "会员价3";
                        }
                        break;
                    case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesFixedDiscount:
                        // Joins the stored fixed discount with the rate suffix, so a value of 8
                        // shows "8折".
                        str = mt.i_guding_zhekou + "折";
                        break;
                    case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesPlanDiscount:
                        GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager mpm =
                        GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance;
                        // Looks up the discount plan by the type's plan key, cast to int. If the
                        // plan is not found, the result stays empty instead of showing a partial
                        // label.
                        GarviTro.sale_discount_package rdp = mpm.getFaLBModel((int)mt.i_zkfa_pk);
                        if (rdp != null)
                        {
                            str = rdp.v_name;
                        }
                        break;
                    default:
                        str = "";
                        break;
                }
            }
            return str;
        }

        /// <summary>
        /// Returns false instead of throwing, so a two-way binding gets a bool back rather than an
        /// exception.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }

    /// <summary>
    /// Shows the purchase price of a service item, found by its int id in the shared dicServceItem
    /// dictionary.
    /// </summary>
    public class ServeItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int itemId = 0;
            if (value is int)
            {
                itemId = (int)value;
            }
            else
            {
                return "";
            }
            string str = "";
            int itmid = 0;
            GarviTro.base_server_item_info si = null;
            if (value is GarviTro.base_server_item_info)
            {
                si = value as GarviTro.base_server_item_info;
            }
            if (int.TryParse(value.ToString(), out itmid))
            {
                // ContainsKey is checked before indexing, so an unknown id leaves si null and
                // gives an empty string instead of an exception.
                if (VeltaVia.Modules.StaticVariables.PublicVariables.dicServceItem.ContainsKey(itmid))
                {
                    si = VeltaVia.Modules.StaticVariables.PublicVariables.dicServceItem[itmid];
                }
            }
            if (si == null)
            {
                return "";
            }
            // Purchase type 1 marks the price as a rate and adds the suffix, so 8.5 shows "8.5折".
            // Every other purchase type shows the bare number, "8.5".
            if (si.i_purchase_type == 1)
            {
                str = si.f_purchase_price + "折";
            }
            else
            {
                str = si.f_purchase_price.ToString();
            }
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Shows one limit field of an operator discount-control record, found by its int id in
    /// dicDiscount. The ConverterParameter names which ConvertLimitType field to show.
    /// </summary>
    public class DiscountLimitConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int deviceId = 0;
            if (value is int)
            {
                deviceId = (int)value;
            }
            else
            {
                return "";
            }
            string str = "";
            // With no parameter, the discount rate field is shown.
            ConvertLimitType climitType = ConvertLimitType.DiscountControl;
            if (parameter != null)
            {
                // A parameter string that names no ConvertLimitType member also falls back to
                // DiscountControl, through GetLimitTypeFromString.
                climitType = GetLimitTypeFromString(parameter.ToString());
            }
            int dcid = 0;
            GarviTro.sys_oper_dis_control ddc = null;
            if (int.TryParse(value.ToString(), out dcid))
            {
                if (VeltaVia.Modules.StaticVariables.PublicVariables.dicDiscount.ContainsKey(dcid))
                {
                    ddc = VeltaVia.Modules.StaticVariables.PublicVariables.dicDiscount[dcid];
                }
            }
            // An id that is missing from dicDiscount shows an empty string, whatever the
            // parameter.
            if (ddc == null)
            {
                return "";
            }
            // DiscountControl adds the rate suffix to i_zk_money. DiscountMoney and GiveMoney show
            // their amounts as plain numbers. Any other ConvertLimitType value leaves the result
            // empty.
            switch (climitType)
            {
                case ConvertLimitType.DiscountControl:
                    str = ddc.i_zk_money + "折";
                    break;
                case ConvertLimitType.DiscountMoney:
                    str = ddc.f_free_money.ToString();
                    break;
                case ConvertLimitType.GiveMoney:
                    str = ddc.f_zs_money.ToString();
                    break;
                default:
                    break;
            }
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Converts a parameter name to ConvertLimitType with the two-argument Enum.Parse, which
        /// matches case exactly and throws on unknown names. The catch turns that into the default.
        /// For example, "GiveMoney" gives GiveMoney, while "giveMoney" or an empty name gives
        /// DiscountControl.
        /// </summary>
        private ConvertLimitType GetLimitTypeFromString(string name)
        {
            ConvertLimitType clType = ConvertLimitType.DiscountControl;
            try
            {
                clType = (ConvertLimitType)Enum.Parse(typeof(ConvertLimitType), name);
            }
            catch
            {
                return clType;
            }
            return clType;
        }
    }

    /// <summary>
    /// 发卡类型型转换成文字
    /// </summary>
    public class MemTypeFieldConverter : IValueConverter
    {
        /// <summary>
        /// 转换器类型枚举
        /// </summary>
        public enum MemConverterType
        {
            /// <summary>
            /// 发卡类型
            /// </summary>
            cardKindEnum,
            /// <summary>
            /// 优惠类型
            /// </summary>
            discountEnum,
            /// <summary>
            /// 积分类型
            /// </summary>
            integralEnum,
            /// <summary>
            ///  卡介质类型
            /// </summary>
            cardMediumEnum,
           /// <summary>
           /// 会员状态 
           /// </summary>
            memStatusEnum,
            /// <summary>
            /// 卡状态
            /// </summary>
            cardStatusEnum
        }
        /// <summary>
        /// The ConverterParameter names a MemConverterType, and the value is read as that enum's
        /// numeric code and turned into a Chinese label. Codes with no case leave an empty string,
        /// except for card kind, where every unmatched code gets the last label. The parameter must
        /// be non-null, and the value must be a boxed int, because both are used without checks.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str = "";
            // A name that matches no MemConverterType member falls back to cardKindEnum. A
            // misspelled parameter therefore shows card-kind labels instead of failing.
            MemConverterType mcType = GetMemConverterTypeFromString(parameter.ToString());
            int vInt = (int)value;
            switch (mcType)
            {
                case MemConverterType.cardKindEnum:
                    GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardKind mct
                        = (GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardKind)vInt;
                    if (mct == GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardKind.IcCard)
                    {
                        str = "IC卡";
                    }
                    else if (mct == GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardKind.ManageCard)
                    {
                        str = "管理卡";
                    }
                    else
                    {
                        // Every card kind other than the two checked above lands here, including
                        // codes that are not defined in MemberCardKind.
                        str = "虚拟卡";
                    }
                    break;
                case MemConverterType.discountEnum:
                    GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes mdt
                      = (GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes)vInt;
                    switch (mdt)
                    {
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesNone:
                            str = "无优惠";
                            break;
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesSpecialOffer:
                            str = "会员价折扣";
                            break;
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesFixedDiscount:
                            str = "固定折扣";
                            break;
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberDiscountsTypes.MemberDiscountsTypesPlanDiscount:
                            str = "折扣方案";
                            break;
                        default:
                            break;
                    }
                    break;
                case MemConverterType.integralEnum:
                    GarviTro.BLL.MemberManagement.MemberProfileManager.MemberIntegralTypes mit
                     = (GarviTro.BLL.MemberManagement.MemberProfileManager.MemberIntegralTypes)vInt;
                    switch (mit)
                    {
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberIntegralTypes.IntegralNone:
                            str = "无累积";
                            break;
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberIntegralTypes.BeforeDiscounts:
                            str = "折前累积";
                            break;
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberIntegralTypes.AfterDiscounts:
                            str = "折后累积";
                            break;
                        default:
                            break;
                    }
                    break;
                case MemConverterType.cardMediumEnum:
                    GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardMediumTypes cmt =
                    (GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardMediumTypes)vInt;
                    switch (cmt)
                    {
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardMediumTypes.None:
                            str = "无";
                            break;
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesMagcard:
                            str = "磁卡";
                            break;
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesICCard:
                            str = "IC卡";
                            break;
                        default:
                            break;
                    }
                    break;
                case MemConverterType.memStatusEnum:
                    GarviTro.BLL.MemberManagement.MemberProfileManager.MemberStatus ms
               = (GarviTro.BLL.MemberManagement.MemberProfileManager.MemberStatus)vInt;
                    switch (ms)
                    {
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberStatus.MemberStatusNormal:
                            str = "正常";
                            break;
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberStatus.MemberStatusLoss:
                            str = "挂失";
                            break;
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberStatus.MemberStatusInvalid:
                            str = "已销户";
                            // Only the five statuses below have labels; any other status code
                            // shows an empty string.
                            break;
                        // The member states stored here have no blacklist state, so "黑名单" has no case.
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberStatus.MemberStatusStop:
                            str = "已禁用";
                            break;
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberStatus.MemberStatusPause:
                            str = "未激活";
                            break;
                        default:
                            break;
                    }
                    break;
                case MemConverterType.cardStatusEnum:
                    GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardStatus cs
               = (GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardStatus)vInt;
                    switch (cs)
                    {
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardStatus.MemberCardStatusSendCard:
                            str = "正常";
                            break;
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardStatus.IsLost:
                            str = "挂失";
                            break;
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardStatus.MemberCardStatusNoCard:
                            str = "无实体";
                            break;
                        case GarviTro.BLL.MemberManagement.MemberProfileManager.MemberCardStatus.MemberCardStatusCancelCard:
                            str = "退卡";
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }

        /// <summary>
        /// Same parsing rule as in DiscountLimitConverter: the match is exact and case-sensitive,
        /// and any parse failure gives cardKindEnum.
        /// </summary>
        private MemConverterType GetMemConverterTypeFromString(string name)
        {
            MemConverterType mcType = MemConverterType.cardKindEnum;
            try
            {
                mcType = (MemConverterType)Enum.Parse(typeof(MemConverterType), name);
            }
            catch
            {
                return mcType;
            }
            return mcType;
        }
    }

    /// <summary>
    /// Shows a membership's validity from two bound values. values[0] is the validity type and
    /// values[1] is the expiry date. Type 1 shows the date, or the expired label once the date has
    /// passed. Type 0 shows the no-limit label. Any other type, or a first value that is not an
    /// int, shows an empty string.
    /// </summary>
    class MemValidityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str = "";

            int vt = -1;
            if (values[0] is int)
            {
                vt = (int)values[0];
            }
            if (vt == 1)
            {
                // If values[1] is not a DateTime, such as a null date, a type-1 member shows an
                // empty string.
                if (values[1] is DateTime)
                {
                    DateTime dt = (DateTime)values[1];
                    str = dt.ToString("");
                    DateTime dtn = DateTime.Now;
                    // The comparison uses the local time including the time of day. An expiry
                    // stored as today at 00:00 therefore already counts as expired at 10:00 on the
                    // same day.
                    if (dt < dtn)
                    {
                        str = "已过期";
                    }
                }
            }
            else if (vt == 0)
            {
                str = "无期限";
            }
            return str;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }


    /// <summary>
    /// Shows an operator's name for an operator key, using the shared dicUserAll dictionary.
    /// </summary>
    public class OperatorByPkConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int operator_pk = 0;
            if (value is int)
            {
                operator_pk = (int)value;
            }
            else
            {
                return "";
            }
            GarviTro.base_user_account operatorInfo = null;
            // ContainsKey guards the indexer, so an unknown key shows an empty string instead of
            // throwing.
            if (VeltaVia.Modules.StaticVariables.PublicVariables.dicUserAll.ContainsKey(operator_pk))
            {
                operatorInfo = VeltaVia.Modules.StaticVariables.PublicVariables.dicUserAll[operator_pk];
                return operatorInfo.v_name;
            }
            else
            {
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Shows a room area's name for an area key, using the shared dicRoomAreaAll dictionary.
    /// </summary>
    public class RoomAreaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int pkid = 0;
            if (value is int)
            {
                pkid = (int)value;
            }
            else
            {
                return "";
            }
            string str = "";
            GarviTro.base_room_area ra = null;
            if (VeltaVia.Modules.StaticVariables.PublicVariables.dicRoomAreaAll.ContainsKey(pkid))
            {
                ra = VeltaVia.Modules.StaticVariables.PublicVariables.dicRoomAreaAll[pkid];
            }
            // An area that is missing and an entry that holds null both leave the result empty.
            if (ra != null)
            {
                str = ra.v_name;
            }
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
