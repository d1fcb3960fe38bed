using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime;
using System.Runtime.CompilerServices;



using System.Security.Cryptography;

using QuaviNex.Common;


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
    List<MemberProfileParam> all= null;

    List<mem_data> allZL = null;
    List<mem_type> allZLType=null;

    bool ret =false;

    ret = string.IsNullOrEmpty(dataString);
    if (ret)
    {
        return;
    }

    all = JsonHelper.FromJson<List<MemberProfileParam>>(dataString);
     
     
 
     



    if (all == null || all.Count == 0)
    {
        return;
    }

    // All members and types are loaded once before the loop. Every lookup and the add-or-update
    // decision in the loop use these snapshots, not fresh database reads.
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
        // Card number is the match key, so a record without one cannot be stored.
        if (string.IsNullOrEmpty(param.basicProfile.cardNo))
        {
            continue;
        }



        mem_data zl =  allZL.FirstOrDefault(delegate(mem_data tem)
        {
            if (tem.s_cardno.Equals(param.basicProfile.cardNo))
            {
                return true;
            }
            return false;
        });

        if (zl == null)
        {
            zl = new mem_data();
            zl.t_create_time = DateTime.Now;
            zl.t_faka_time = DateTime.Now;
        }
        else
        {
             
            // Members flagged as repeats are never overwritten by incoming data.
            if (zl.i_repeat == 1)
            {
                continue;
            }
            else if (zl.i_version > int.Parse(param.basicProfile.version))
            {
               

                string str = LogManager.show_mem_data_version(zl.s_cardno, zl.s_name, zl.i_version, param.basicProfile.version);
                ErrorLogManager.showErrorLog(LogErrorLevel.Information, str);
                continue;
            }

       
        }

        zl.s_address = param.basicProfile.address;

        // The type is matched by name against all types, including deleted ones. The member
        // inherits that type's delete flag. A name with no match skips the record.
        mem_type memtype = allZLType.FirstOrDefault(delegate(mem_type tem)
        {
            
            if (tem.s_name == param.basicProfile.type)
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
        zl.i_mem_type = memtype.i_mem_type_pk;
        zl.s_lxno = param.basicProfile.lxNo;

        zl.s_notes_id = param.basicProfile.idCard;
        zl.s_rfid = param.basicProfile.inlayNo;
        zl.s_tuijianren = param.basicProfile.introducerName;
        zl.s_tuijianren_erweima = param.basicProfile.introducerNo;
        zl.s_telphone = param.basicProfile.mobile;
        zl.s_cardno = param.basicProfile.cardNo;
        zl.s_name = param.basicProfile.name;
        zl.s_birthday = param.basicProfile.nlBirthday;
        zl.s_no = param.basicProfile.no;

        // A failed photo download is swallowed, and the previous photo path is kept.
        if (!(string.IsNullOrEmpty(param.basicProfile.photoData)))
        {
            try
            {
                zl.s_photo_path = ZenrarenHttpRequestHelper.DownloadFileAndSave(ZenrarenPackageAlgorithmLibrary.ParameterManagement.ConstMessage.GetInstance().getPhotoPath(), param.basicProfile.photoData);
            }
            catch
            { }
        }

       

        
 

        // The incoming password is DES-encrypted. It is decrypted and re-encrypted with RSA for
        // storage. If decryption yields an empty string, s_pwd keeps its stored value.
        if (string.IsNullOrEmpty(param.basicProfile.password))
        {
            zl.s_pwd = "";
        }
        else
        {
            param.basicProfile.password = ZenrarenCommonMethodManager.getInstance().decryptDES(param.basicProfile.password);
            if (!(string.IsNullOrEmpty(param.basicProfile.password)))
            {
                zl.s_pwd = ZenrarenCommonMethodManager.getInstance().EncryptRSA(param.basicProfile.password);
            }
        }
        
 
        zl.s_remark = param.basicProfile.remark;
        zl.s_telephone = param.basicProfile.telephone;
        zl.s_yl_birthday = param.basicProfile.ylBirthday;
        zl.i_zhiwen1 = param.basicProfile.zhiwen1;
        zl.i_zhiwen2 = param.basicProfile.zhiwen2;
        zl.i_zhiwen3 = param.basicProfile.zhiwen3;


        zl.i_birthday_type=int.Parse( param.basicProfile.birthdayType);
        zl.i_card_status = int.Parse(param.basicProfile.cardStatus);

        zl.i_card_type = int.Parse(param.basicProfile.cardType);

        zl.i_sign_in = int.Parse(param.basicProfile.checkIn);

        zl.i_Introducer = int.Parse(param.basicProfile.introducer);
         
        zl.i_pwd_type = int.Parse(param.basicProfile.pwdType);


        // These overrides run after pwdType is copied, and the last one wins. For example, with
        // pwdType 0, a password set, card type 1 and a barcode, the result is 2. With card type 2
        // it is 1.
        if (!string.IsNullOrEmpty(zl.s_pwd))
        {
            zl.i_pwd_type = 1;
        }



        if (zl.i_card_type != 2 && !(string.IsNullOrEmpty(zl.s_barcode)))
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
        // Stored only after the version check above, so the next sync compares against this value.
        zl.i_version = int.Parse(param.basicProfile.version);

        // This overwrites the faka time set for new members above.
        zl.t_faka_time = ConstMessage.GetInstance().getDateTime(param.basicProfile.fakaTime);
        zl.t_youxiao_time = ConstMessage.GetInstance().getDateTime(param.basicProfile.youxiaoTime);

        // Card pay money is only written when a pay amount is present; otherwise the stored value
        // stays.
        if (param.cardPay != null)
        {
            if (!(string.IsNullOrEmpty(param.cardPay.payMoney)))
            {
        
                zl.f_card_pay_money = ConstMessage.GetInstance().getDecimal(param.cardPay.payMoney);
            }
        }



        zl.f_current_qk_money = ConstMessage.GetInstance().getDecimal(param.basicProfile.currentQkMoney);
        zl.f_max_qk_money = ConstMessage.GetInstance().getDecimal(param.basicProfile.maxQkMoney);
        zl.f_sc_money = ConstMessage.GetInstance().getDecimal(param.basicProfile.scMoney);
        zl.f_total_jifen = ConstMessage.GetInstance().getDecimal(param.basicProfile.totalJifen);
        zl.f_total_money = ConstMessage.GetInstance().getDecimal(param.basicProfile.totalMoney);
        zl.f_zs_money = ConstMessage.GetInstance().getDecimal(param.basicProfile.zsMoney);
        

        // Overwritten again by saveMemberCoupons when coupons are sent and coupon ways exist.
        zl.i_total_coupon_amount = int.Parse(param.basicProfile.totalCouponAmount);

        zl.i_checkout_version = int.Parse(param.basicProfile.checkoutVersion);
 

       

        
      

        // Profiles carrying this scan code are marked as web shop members, and their repeat flag
        // is cleared.
        if (ZenrarenScsyunfenshu.getInstance().SCAN_CODE.Equals(param.basicProfile.scode))
        {
            zl.i_web_shop = 1;
            zl.i_repeat = 0;
        }
        else
        {
            zl.i_web_shop = 0;
        }

        // Checks the snapshot taken before the loop. A card first added in this call is not in it.
        if (allZL.Any(delegate(mem_data tem)
        {
            if (tem.s_cardno.CompareTo(zl.s_cardno) == 0)
            {
                return true;
            }
            return false;
        }))
        {
          




           

            MemberProfileManager.Instance.Update(zl);
        }
        else
        {
            MemberProfileManager.Instance.Add(zl);
        }




       

 

        // Called after the member row is saved, because saveMemberCoupons recalculates the coupon
        // total and saves the member again.
        MemberDataManager.saveMemberCoupons(zl, param);
        MemberDataManager.saveMemberOtherData(zl, param);
        MemberDataManager.saveMemberChildrenInfo(zl, param);

      
      
    }
}
         
    




 
/// <summary>
/// Upserts each coupon that matches a coupon cashier way by name, per card number, and rebuilds the
/// member's coupon total. Null coupons or no coupon ways leave the total untouched.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)] 
private static void saveMemberCoupons(object member, object profile)
{

    List<base_cashier_way> list = null;
    mem_discount_coupon zl = null;
    mem_discount_coupon existing = null;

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
    foreach (MemberCoupons tem in ((MemberProfileParam)profile).coupons)
    {
        base_cashier_way way = list.FirstOrDefault(delegate(base_cashier_way b)
        {
            if (b.s_name == tem.name)
            {
                return true;
            }
            return false;
        });
        // Coupons with an unknown name are neither saved nor counted.
        if (way == null)
        {
            continue;
        }

        zl = new mem_discount_coupon();
        zl.f_amount = ConstMessage.GetInstance().getDecimal(tem.amount);
        zl.i_discount_coupon_pk = way.i_cashier_way_pk;
        zl.s_cardno = ((mem_data)member).s_cardno;
        zl.t_create_time = DateTime.Now;
        zl.i_operater_pk = 0;
        zl.s_notes_id = "";

        // An existing row for this coupon and card keeps its identity; only the amount and time
        // are refreshed.
        existing = MemberProfileManager.Instance.GetModel(zl.i_discount_coupon_pk.Value, zl.s_cardno);
        if (existing == null)
        {
            MemberProfileManager.Instance.Add(zl);
        }
        else
        {
            existing.f_amount = zl.f_amount;
            existing.t_create_time = DateTime.Now;
            MemberProfileManager.Instance.Update(existing);
        }

        mem_data data = (mem_data)member;
        // Amounts are summed as integers, while f_amount is parsed as a decimal. Coupons of "3"
        // and "5" give a total of 8. An amount like "2.5" makes int.Parse throw.
        data.i_total_coupon_amount = data.i_total_coupon_amount + int.Parse(tem.amount);



    }

    // Saves the recalculated total, even when no coupon matched, in which case it is 0.
    MemberProfileManager.Instance.Update(((mem_data)member));

}

/// <summary>
/// Upserts the single children record for the member's card. Up to two children are held in fixed
/// fields.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)] 
private static void saveMemberChildrenInfo(object member, object profile)
{
    mem_auxiliary_information item = null;
    if (profile == null || ((MemberProfileParam)profile).subsidiaryData == null)
    {
        return;
    }


 

        item = MemberProfileManager.Instance.find_Children_By_CardNo(((MemberProfileParam)profile).basicProfile.cardNo);
        if (item == null)
        {
            item = new mem_auxiliary_information();
            item.t_create_time = DateTime.Now;
        }

        // Sex fields are parsed as integers, so an empty or non-numeric value throws.
        item.i_children1_sex = int.Parse(((MemberProfileParam)profile).subsidiaryData.children1Sex);

        item.s_children1_name = ((MemberProfileParam)profile).subsidiaryData.children1Name;
        item.t_children1_birthday_gl = ConstMessage.GetInstance().getDateTime(((MemberProfileParam)profile).subsidiaryData.children1BirthdayGl);
        item.t_children1_birthday_nl = ConstMessage.GetInstance().getDateTime(((MemberProfileParam)profile).subsidiaryData.children1BirthdayNl);

        item.i_children2_sex = int.Parse(((MemberProfileParam)profile).subsidiaryData.children2Sex);
        item.s_children2_name = ((MemberProfileParam)profile).subsidiaryData.children2Name;
        item.t_children2_birthday_gl = ConstMessage.GetInstance().getDateTime(((MemberProfileParam)profile).subsidiaryData.children2BirthdayGl);
        item.t_children2_birthday_nl = ConstMessage.GetInstance().getDateTime(((MemberProfileParam)profile).subsidiaryData.children2BirthdayNl);

        item.i_card_no = ((mem_data)member).s_cardno;

        // Whether to insert or update is decided by a count query rather than by the lookup above.
        if (MemberProfileManager.Instance.find_CountChildrenByCardNo(((MemberProfileParam)profile).basicProfile.cardNo) > 0)
        {
            MemberProfileManager.Instance.Update(item);
        }
        else
        {
            MemberProfileManager.Instance.AddChildrenInfoModelList(item);
        }
  
    

}
}
}
