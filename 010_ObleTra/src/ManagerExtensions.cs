using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;

namespace ObleTra
{
    /// <summary>
    /// 同步数据时用到的数据操作：职务、区域名称改动后改写引用它们的记录，按编号改写会员卡类型删除标志，新增员工其它收益
    /// </summary>
    public static class ManagerExtensions
    {
        /// <summary>
        /// 改写该职务下员工的职务名称
        /// </summary>
        public static void UpdateUserDutyName(this DutyManager manager, string dutyName, int dutyPk)
        {
            foreach (var staff in EmployeeManager.Instance.GetEmployeeInfoModelList().Where(s => s.i_duty_pk == dutyPk && s.v_duty_name != dutyName))
            {
                staff.v_duty_name = dutyName;
                EmployeeManager.Instance.UpdateEmployeeInfo(staff);
            }
        }

        /// <summary>
        /// 改写该区域下手牌的区域名称
        /// </summary>
        public static void UpdateRoomAreaName(this RoomInfoManager manager, string areaName, int areaPk)
        {
            foreach (var hand in HandManager.Instance.GetHandModelList().Where(h => h.i_room_area_pk == areaPk && h.v_room_area_name != areaName))
            {
                hand.v_room_area_name = areaName;
                HandManager.Instance.UpdateHand(hand);
            }
        }

        /// <summary>
        /// 按会员卡类型编号改写删除标志
        /// </summary>
        public static void UpdateLxDeleteByLxNo(this MemberProfileManager manager, string lxNo, int delete)
        {
            var lx = manager.getLxModel(lxNo);
            if (lx == null) return;
            lx.i_delete = delete;
            manager.lxUpdate(lx);
        }
    }
}
