/*
 * Applies member profiles received as JSON to the local member store.
 * parseUpdateDataResultMemberProfileParam matches each profile by card number against the local
 * member list. It skips members flagged as repeats or holding a newer local version, copies the
 * profile fields over, then adds or updates the record. After each member is stored, it passes the
 * same member and profile to saveMemberCoupons, UpdateMemberItemsTimeData and
 * saveMemberChildrenInfo, in that order. saveMemberCoupons rewrites the coupon balances and total
 * and stores the member a second time, and saveMemberChildrenInfo writes the children record keyed
 * by card number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime;
using System.Runtime.CompilerServices;



using System.Security.Cryptography;

using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro.Common;


using ObleTra.ParamManager.ResultParam;
using GarviTro.BLL;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.BaseDataManagement;

using GarviTro.BLL.SystemManagement;
using ObleTra.Modules;

using GarviTro;




namespace ObleTra.Modules
{
public partial class MemberDataManager
{

 

//会员资料更改，并上传执行改值操作
[MethodImpl(MethodImplOptions.NoInlining)] 
public static void parseUpdateDataResultMemberProfileParam(string dataString,bool isCheckOut = false)
{
    // Profiles are applied one at a time. A non-numeric value in any field read with int.Parse
    // throws out of the method, so later profiles in the batch are not applied while earlier ones
    // are already stored.
    List<MemberProfileParam> all= null;

    List<mem_data> allZL = null;
    List<mem_type> allZLType=null;

    bool ret =false;

    // Null or empty input ends the call without touching the store.
    ret = string.IsNullOrEmpty(dataString);
    if (ret)
    {
        return;
    }

    // The JSON array decodes to one MemberProfileParam per member, and a null or empty result ends
    // the call at the next check.
    all = JsonHelper.FromJson<List<MemberProfileParam>>(dataString);
     
     
 
     



    if (all == null || all.Count == 0)
    {
        return;
    }

    // Both lists are loaded once before the loop, so every match and the later add-or-update
    // choice is made against the store as it was when the call began.
    allZL = MemberProfileManager.Instance.getAllZLList();
    if (allZL == null)
    {
        allZL = new List<mem_data>();
    }
    allZLType = MemberProfileManager.Instance.GetAllAndDeleteLxModelList();
    if (allZLType == null)
    {
        allZLType = new List<mem_type>();
    }

    foreach (MemberProfileParam param in all)
    {
        // A profile without a card number cannot be matched or keyed, so it is skipped.
        if (string.IsNullOrEmpty(param.basicProfile.cardNo))
        {
            continue;
        }



        // Card numbers are matched with exact, case-sensitive string equality.
        mem_data zl =  allZL.FirstOrDefault(delegate(mem_data tem)
        {
            if (tem.v_card_no.Equals(param.basicProfile.cardNo))
            {
                return true;
            }
            return false;
        });

        if (zl == null)
        {
            // A member unknown locally starts as a new record, and the issue time set here is
            // later overwritten by the parsed fakaTime.
            zl = new mem_data();
            zl.t_create_time = DateTime.Now;
            zl.t_faka_time = DateTime.Now;
        }
        else
        {
             
            // A member flagged as a repeat is left untouched by the upload.
            if (zl.i_repeat == 1)
            {
                continue;
            }
            else if (zl.i_version > int.Parse(param.basicProfile.version))
            {
               

                // A higher local version means the local record is kept and only logged, while
                // equal versions are applied. With local 5 and cloud 4 the profile is skipped, and
                // with local 4 and cloud 4 it overwrites.
                string str = string.Format("会员{0}/{1}本地版本{2}高于云端版本{3}", zl.v_card_no, zl.v_name, zl.i_version, param.basicProfile.version);
                LogHelper.WriteInfoLog(typeof(MemberDataManager), str);
                continue;
            }

       
        }

        zl.v_address = param.basicProfile.address;

        // The type is matched by number against all types, including deleted ones. The member
        // inherits that type's delete flag. A number with no match skips the record.
        mem_type memtype = allZLType.FirstOrDefault(delegate(mem_type tem)
        {
            
            if (tem.v_no == param.basicProfile.lxNo)
            {
                return true;
            }
            return false;
        });
        if (memtype == null)
        {
            continue;
        }

 

        zl.i_delete = memtype.i_delete;
        zl.v_hy_lx_name = memtype.v_name;
        zl.v_hy_lx_no = param.basicProfile.lxNo;

        zl.v_id_card = param.basicProfile.idCard;
        zl.v_inlay_no = param.basicProfile.inlayNo;
        zl.v_Introducer_name = param.basicProfile.introducerName;
        zl.v_Introducer_no = param.basicProfile.introducerNo;
        zl.v_mobile = param.basicProfile.mobile;
        zl.v_card_no = param.basicProfile.cardNo;
        zl.v_name = param.basicProfile.name;
        zl.v_nl_birthday = param.basicProfile.nlBirthday;
        zl.v_no = param.basicProfile.no;

        // A failed photo download is swallowed, and the previous photo is kept.
        if (!(string.IsNullOrEmpty(param.basicProfile.photoData)))
        {
            try
            {
                zl.v_photo_data = new System.Net.WebClient().DownloadData(param.basicProfile.photoData);
            }
            catch
            { }
        }

       

        
 

        // The incoming password is stored encoded the way this program keeps member passwords.
        if (string.IsNullOrEmpty(param.basicProfile.password))
        {
            // An empty incoming password clears the stored one.
            zl.v_password = "";
        }
        else
        {
            if (!(string.IsNullOrEmpty(param.basicProfile.password)))
            {
                zl.v_password = CEncoder.Encode(param.basicProfile.password);
            }
        }
        
 
        zl.v_remark = param.basicProfile.remark;
        zl.v_telephone = param.basicProfile.telephone;
        zl.v_yl_birthday = param.basicProfile.ylBirthday;
        zl.v_zhiwen1 = param.basicProfile.zhiwen1;
        zl.v_zhiwen2 = param.basicProfile.zhiwen2;
        zl.v_zhiwen3 = param.basicProfile.zhiwen3;


        // Each of these int.Parse calls needs a numeric string, and a null or empty value throws.
        zl.i_birthday_type=int.Parse( param.basicProfile.birthdayType);
        zl.i_card_status = int.Parse(param.basicProfile.cardStatus);

        zl.i_card_type = int.Parse(param.basicProfile.cardType);

        zl.i_sign_in = int.Parse(param.basicProfile.checkIn);

        zl.i_Introducer = int.Parse(param.basicProfile.introducer);
         
        // The incoming pwdType is only a starting value, and the two checks below may replace it
        // in order. With card type 1, an inlay number and a password, the first check sets 1 and
        // the second ends at 2.
        zl.i_pwd_type = int.Parse(param.basicProfile.pwdType);


        if (!string.IsNullOrEmpty(zl.v_password))
        {
            zl.i_pwd_type = 1;
        }



        // Card type 2 keeps whatever the previous steps chose.
        if (zl.i_card_type != 2 && !(string.IsNullOrEmpty(zl.v_inlay_no)))
        {
            zl.i_pwd_type = 2;
        }

        zl.i_qiankuan = int.Parse(param.basicProfile.qiankuan);
        zl.i_qyyxq = int.Parse(param.basicProfile.qyyxq);
        zl.i_send_sms = int.Parse(param.basicProfile.sendSms);

        zl.i_sex = int.Parse(param.basicProfile.sex);
        zl.i_status = int.Parse(param.basicProfile.status);
        zl.i_time_limit_type = int.Parse(param.basicProfile.timeLimitType);
        zl.i_total_time = int.Parse(param.basicProfile.totalTime);
        // Storing the incoming version makes it the local version for the next comparison, so a
        // later upload with a lower version is skipped.
        zl.i_version = int.Parse(param.basicProfile.version);

        // This replaces the issue time set for new records above.
        zl.t_faka_time = param.basicProfile.fakaTime.ConvertStringToDateTime();
        zl.t_youxiao_time = param.basicProfile.youxiaoTime.ConvertStringToDateTime();

        // Without card payment data, the member keeps its previous card payment amount.
        if (param.cardPay != null)
        {
            if (!(string.IsNullOrEmpty(param.cardPay.payMoney)))
            {
        
                zl.f_card_pay_money = param.cardPay.payMoney.ConvertStringToDecimal();
            }
        }



        zl.f_current_qk_money = param.basicProfile.currentQkMoney.ConvertStringToDecimal();
        zl.f_max_qk_money = param.basicProfile.maxQkMoney.ConvertStringToDecimal();
        zl.f_sc_money = param.basicProfile.scMoney.ConvertStringToDecimal();
        zl.f_total_jifen = param.basicProfile.totalJifen.ConvertStringToDecimal();
        zl.f_total_money = param.basicProfile.totalMoney.ConvertStringToDecimal();
        zl.f_zs_money = param.basicProfile.zsMoney.ConvertStringToDecimal();
        

        // This total is replaced by saveMemberCoupons whenever the profile carries a coupon list
        // and coupon payment ways exist.
        zl.i_total_coupon_amount = int.Parse(param.basicProfile.totalCouponAmount);

        zl.i_checkout_version = int.Parse(param.basicProfile.checkoutVersion);
 

       

        
      

        // Profiles carrying this shop's code are marked as web shop members, and their repeat flag
        // is cleared.
        if (EvsaNo.WebSystemManager.Instance.getScode().Equals(param.basicProfile.scode))
        {
            zl.i_web_shop = 1;
            zl.i_repeat = 0;
        }
        else
        {
            zl.i_web_shop = 0;
        }

        // Add or update is chosen by whether the card number was in the list loaded before the
        // loop.
        if (allZL.Any(delegate(mem_data tem)
        {
            if (tem.v_card_no.CompareTo(zl.v_card_no) == 0)
            {
                return true;
            }
            return false;
        }))
        {
          




           

            MemberProfileManager.Instance.zlUpdate(zl);
        }
        else
        {
            MemberProfileManager.Instance.zlAdd(zl);
        }




       

 

        // These run after the member is stored, because saveMemberCoupons sets the coupon total
        // and writes the member again with zlUpdate.
        MemberDataManager.saveMemberCoupons(zl, param);
        MemberDataManager.UpdateMemberItemsTimeData(zl, param);
        MemberDataManager.saveMemberChildrenInfo(zl, param);

      
      
    }
}
         
    




 
[MethodImpl(MethodImplOptions.NoInlining)] 
private static void saveMemberCoupons(object member, object profile)
{

    // Rebuilds the member's coupon balances from the profile's coupon list. Each coupon is matched
    // by name to a coupon payment way and then added or updated by way key and card number. A
    // coupon whose name matches no way is skipped and adds nothing to the total.
    List<base_cashier_way> list = null;
    mem_discount_coupon zl = null;
    mem_discount_coupon existing = null;

    // Without a coupon list, or with no coupon ways, the parsed coupon total and the stored
    // coupons stay as they are.
    if (((MemberProfileParam)profile).coupons == null)
    {
        return;
    }
    list = CashierWayManager.Instance.GetAllCouponsModelList();
    if (list == null || list.Count == 0)
    {
        return;
    }
    ((mem_data)member).i_total_coupon_amount = 0;
    // The total restarts at zero, so an empty coupon list stores a total of 0. Coupons stored
    // locally but absent from the list are not removed.
    foreach (MemberCoupons tem in ((MemberProfileParam)profile).coupons)
    {
        base_cashier_way way = list.FirstOrDefault(delegate(base_cashier_way b)
        {
            if (b.v_payment_way == tem.name)
            {
                return true;
            }
            return false;
        });
        if (way == null)
        {
            continue;
        }

        zl = new mem_discount_coupon();
        zl.f_amount = tem.amount.ConvertStringToDecimal();
        zl.i_discount_coupon_pk = way.pk;
        zl.v_mem_card_no = ((mem_data)member).v_card_no;
        zl.t_create_time = DateTime.Now;
        zl.i_operater_pk = 0;

        // The key is read with .Value, so a way whose pk is null throws here.
        existing = MemberProfileManager.Instance.GetMemDiscountCouponModel(zl.i_discount_coupon_pk.Value, zl.v_mem_card_no);
        if (existing == null)
        {
            MemberProfileManager.Instance.AddMemDiscountCoupon(zl);
        }
        else
        {
            existing.f_amount = zl.f_amount;
            existing.t_create_time = DateTime.Now;
            MemberProfileManager.Instance.UpdateMemDiscountCoupon(existing);
        }

        mem_data data = (mem_data)member;
        // Amounts are summed as integers, while f_amount is parsed as a decimal. Coupons of "3"
        // and "5" give a total of 8. An amount like "2.5" loses its fraction before it is added, as
        // the member windows' own coupon totals do.
        data.i_total_coupon_amount = data.i_total_coupon_amount + (int)zl.f_amount;



    }

    // The member is written once more so that the recomputed coupon total reaches the store.
    MemberProfileManager.Instance.zlUpdate(((mem_data)member));

}

[MethodImpl(MethodImplOptions.NoInlining)] 
private static void saveMemberChildrenInfo(object member, object profile)
{
    // Writes the profile's children details to the auxiliary record keyed by card number, creating
    // the record when the lookup finds none. Both sexes are read with int.Parse, so empty or
    // non-numeric values throw, and birthdays go through ConvertStringToDateTime.
    mem_auxiliary_information item = null;
    if (profile == null || ((MemberProfileParam)profile).subsidiaryData == null)
    {
        return;
    }


 

        // The lookup uses the profile's card number, which is the same value copied to the member
        // and then to the record below.
        item = MemberProfileManager.Instance.GetAuxiliaryInformationModel(((MemberProfileParam)profile).basicProfile.cardNo);
        if (item == null)
        {
            item = new mem_auxiliary_information();
            item.t_create_time = DateTime.Now;
        }

        item.i_children1_sex = int.Parse(((MemberProfileParam)profile).subsidiaryData.children1Sex);

        item.v_children1_name = ((MemberProfileParam)profile).subsidiaryData.children1Name;
        item.t_children1_birthday_gl = ((MemberProfileParam)profile).subsidiaryData.children1BirthdayGl.ConvertStringToDateTime();
        item.t_children1_birthday_nl = ((MemberProfileParam)profile).subsidiaryData.children1BirthdayNl.ConvertStringToDateTime();

        item.i_children2_sex = int.Parse(((MemberProfileParam)profile).subsidiaryData.children2Sex);
        item.v_children2_name = ((MemberProfileParam)profile).subsidiaryData.children2Name;
        item.t_children2_birthday_gl = ((MemberProfileParam)profile).subsidiaryData.children2BirthdayGl.ConvertStringToDateTime();
        item.t_children2_birthday_nl = ((MemberProfileParam)profile).subsidiaryData.children2BirthdayNl.ConvertStringToDateTime();

        item.v_card_no = ((mem_data)member).v_card_no;

        // Whether to insert or update is decided by a second lookup rather than by the one above.
        if (MemberProfileManager.Instance.GetAuxiliaryInformationModel(((MemberProfileParam)profile).basicProfile.cardNo) != null)
        {
            MemberProfileManager.Instance.UpdateAuxiliaryInformation(item);
        }
        else
        {
            MemberProfileManager.Instance.AddAuxiliaryInformation(item);
        }
  
    

}
}
}
