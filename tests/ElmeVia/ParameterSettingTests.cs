using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.ElmeVia
{
    public class ParameterSettingTests
    {
        public ParameterSettingTests()
        {
            TestDatabase.EnsureCreated();
        }

        [Fact]
        public void NewMemberSettingIsFoundAfterReload()
        {
            Assert.True(MemberParameterSettingManager.Instance.jccsAdd(new mem_basic_parameter { v_key = "mm_seed", v_value = "0", v_mac = "ALL" }));

            Assert.True(MemberManagerParameterSetting.SetMemberManagerSettingForKey("mm_hide_member_number", "1"));
            MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();

            Assert.Equal("1", MemberManagerParameterSetting.GetMemberManagerSettingForKey("mm_hide_member_number"));
        }

        [Fact]
        public void EmployeeSettingsSeededAtStartAreFoundAndSaved()
        {
            // Loading seeds the employee parameters; the commission screens read and save them.
            EmployeeParameterSetting.InitAllStaffManagerSettingToDatabase();
            Assert.Equal("15", EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.v_enabled_emp_reduce_item_minute_time));

            Assert.True(EmployeeParameterSetting.SetStaffManagerSettingForKey(EmployeeParameterSetting.v_show_shortcut_Line, "0"));
            EmployeeParameterSetting.UpdateStaffManagerParameterSettingFromDatabase();
            Assert.Equal("0", EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.v_show_shortcut_Line));
        }
    }
}
