using System;
using System.Collections.Generic;
using ElmeVia.Modules.RoomManager;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.ElmeVia
{
    public class MergeRoomTests
    {
        public MergeRoomTests()
        {
            TestDatabase.EnsureCreated();
        }

        private static base_room_Info OpenRoom(string no, int memberPk = 0)
        {
            var order = new bill_order_data { v_no = "MR" + no, i_status = 0, i_member_pk = memberPk, i_leave_order = 0, t_open_room_time = DateTime.Now, t_start_time = DateTime.Now };
            Assert.True(BillsManager.Instance.AddBillOrderData(order));
            var room = new base_room_Info { v_no = no, v_name = "台" + no, i_czlx_pk = 1, i_status = 1, i_temp = 0, i_op_type = 0, i_op_status = 0, i_delete = 0, i_disable = 0, v_dd_no = order.v_no, t_kaitai_time = DateTime.Now, t_create_time = DateTime.Now };
            Assert.True(RoomInfoManager.Instance.AddRoomInfo(room));
            return RoomInfoManager.Instance.getCzzlLbModelByNo(no);
        }

        [Fact]
        public void TwoOpenTablesMergeUnderTheFirst()
        {
            base_room_Info main = OpenRoom("M01");
            base_room_Info other = OpenRoom("M02");
            string message;
            Assert.True(MergeRoomManager.MergeTablesMessage(other, out message), message);

            MergeRoomManager.MergeUsingSelectTable(main, new List<base_room_Info> { other });

            base_room_Info parent = RoomInfoManager.Instance.GetRoomInfoModel(main.pk);
            base_room_Info child = RoomInfoManager.Instance.GetRoomInfoModel(other.pk);
            Assert.Equal(1, parent.i_op_status);
            Assert.Equal(3, parent.i_op_type);
            Assert.Equal(2, child.i_op_status);
            Assert.Equal("M01", child.v_gl_no);
        }

        [Fact]
        public void MergingMoreTablesWithItsOwnChildKeepsTheParent()
        {
            base_room_Info main = OpenRoom("M04");
            base_room_Info child = OpenRoom("M05");
            MergeRoomManager.MergeUsingSelectTable(main, new List<base_room_Info> { child });
            base_room_Info third = OpenRoom("M06");

            MergeRoomManager.MergeUsingSelectTable(RoomInfoManager.Instance.GetRoomInfoModel(main.pk),
                new List<base_room_Info> { RoomInfoManager.Instance.GetRoomInfoModel(child.pk), third });

            base_room_Info parent = RoomInfoManager.Instance.GetRoomInfoModel(main.pk);
            Assert.Equal(1, parent.i_op_status);
            Assert.True(string.IsNullOrEmpty(parent.v_gl_no));
            base_room_Info joined = RoomInfoManager.Instance.GetRoomInfoModel(third.pk);
            Assert.Equal(2, joined.i_op_status);
            Assert.Equal("M04", joined.v_gl_no);
        }

        [Fact]
        public void MemberOrderIsNotMerged()
        {
            base_room_Info room = OpenRoom("M03", 7);
            string message;

            Assert.False(MergeRoomManager.MergeTablesMessage(room, out message));
            Assert.Equal("会员卡订单不允许并台", message);
        }
    }
}
