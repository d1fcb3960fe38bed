/*
 * Keeps a member from being worked on at two client stations at once, using a lock record held on
 * the data server. The public GetMemberStatus asks the server who holds the member's lock. It goes
 * ahead when there is no lock, when the lock is this station's own, or when the holder is only
 * editing; otherwise it shows the reason and stops. When it goes ahead, LockMember writes a fresh
 * lock for this station. UnLockMemeber releases this station's locks, and every server call goes
 * through DataServerHelper.IServer.
 */
using System;
using QuaviNex;
using QuaviNex.Core;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using GarviTro.Common;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Modules.ServiceManager
{
    public class MemberLockManager
    {
        /// <summary>
        /// Created eagerly; the class has no instance fields, so the shared instance carries no
        /// state.
        /// </summary>
        private static MemberLockManager _instance = new MemberLockManager();
        public static MemberLockManager Instance => _instance;
        /// <summary>
        /// 操作会员检测
        /// </summary>
        /// <param name="memNo">会员编号</param>
        /// <param name="cardNo">会员卡号</param>
        /// <returns></returns>
        public bool GetMemberStatus(string memNo,string cardNo, EMemberStatus eMemberStatus)
        {
            // Stays empty whenever the private overload grants access; it is only shown on
            // refusal.
            string lockMsg = "";
            //会员被哪个机器锁定
            bool iRet = GetMemberStatus(memNo,out lockMsg);
            // A refusal writes no lock. If the other station's status is not one the switch names,
            // lockMsg stays empty and the box shows no text.
            if (!iRet)
            {
                MessageBoxHelper.SetMainMsg(lockMsg, "您好");
                return iRet;
            }
            else
            {

                //不论是锁定会员还是取消锁定，都锁定庄家，别的机器无法操作会员                
                LockMember(memNo, cardNo, eMemberStatus);
            }

            return iRet;
        }





        /// <summary>
        /// The record is keyed to this station by ClientGUID, stored in the Mac field. The private
        /// GetMemberStatus compares that same field with ClientGUID to spot its own locks, so both
        /// sides must keep using that value.
        /// </summary>
        public void LockMember(string memNo, string memCard, EMemberStatus eMemberStatus)
        {
            SiteMemberModel siteMemberModel = new SiteMemberModel();
            siteMemberModel.MemberNo = memNo;
            siteMemberModel.MemberCardNo = memCard;
            // The IP, time and site number are for display and audit; only the GUID is used for
            // matching in this class.
            siteMemberModel.SiteMemeberMac = PublicVariables.CurrentClientStation.ClientGUID;
            siteMemberModel.LockTime = DateTime.Now;
            siteMemberModel.SiteMemeberIP = PublicVariables.CurrentClientStation.IpAddress;
            siteMemberModel.SiteMemStatus = eMemberStatus;
            siteMemberModel.LockSiteNo = EfConstantHelper.GetClientSiteNum();
            siteMemberModel.LockSiteName = "";

            DataServerHelper.IServer.LockMember(siteMemberModel);
        }

        /// <summary>
        /// Locks are released by station GUID, not by member, so every lock this station holds is
        /// cleared at once.
        /// </summary>
        public void UnLockMemeber()
        {
            string lockSiteNo = PublicVariables.CurrentClientStation.ClientGUID;
            DataServerHelper.IServer.UnlockMember(lockSiteNo);
        }

        /// <summary>
        /// Grants access when there is no lock, when the lock is this station's, or when the
        /// holder's status is MemEdit. Any other status returns false, with lockMsg naming the
        /// holder's LockSiteNo and what it is doing. Example: a lock by site 3 with
        /// MemberStatus_Check gives false and a message that site 3 is settling the member.
        /// </summary>
        private bool GetMemberStatus(string memNo, out string lockMsg)
        {
            bool iRet = false;
            lockMsg = "";
            //会员被哪个机器锁定
            var lockSite = DataServerHelper.IServer.GetSiteMemberStatus(memNo);


            //未被锁定
            if (lockSite == null)
            {
                return true;
            }
            else
            {
                //知道是哪个机器锁定
                string thisMac = PublicVariables.CurrentClientStation.ClientGUID;

                // A station's own lock never blocks it, whatever status the lock was taken with.
                if (lockSite.SiteMemeberMac == thisMac)
                {
                    return true;
                }

                switch (lockSite.SiteMemStatus)
                {

                    //会员其他功能编辑中
                    case EMemberStatus.MemberStatus_MemEdit:
                        // Another station only editing member data does not block this one.
                        iRet = true;
                        break;
                    //检票锁定
                    case EMemberStatus.MemberStatus_Check:
                        lockMsg = "当前会员正在由" + lockSite.LockSiteNo + "结算";
                        break;
                    //录入预算
                    case EMemberStatus.MemberStatus_ExpenseInput:
                        lockMsg = "当前会员正在由" + lockSite.LockSiteNo + "进行预估录入";
                        break;
                    case EMemberStatus.MemberStatus_Jie1Zhang1KaiShouHuan:
                        lockMsg = "当前会员正在由" + lockSite.LockSiteNo + "进行开票";
                        break;
                    case EMemberStatus.MemberStatus_KaiShouHuan:
                        lockMsg = "当前会员正在由" + lockSite.LockSiteNo + "进行换手";
                        break;
                    //会员点餐
                    case EMemberStatus.MemberStatus_MemDianCan:
                        lockMsg = "当前会员正在由" + lockSite.LockSiteNo + "进行点餐";
                        break;
                }


                return iRet;
            }
        }
    }




}
