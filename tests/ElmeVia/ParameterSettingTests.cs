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
    }
}
