using GarviTro;
using GarviTro.BLL.Login;
using VeltaVia.Modules.Common;
using Zenraren.Tests.Database;
using Xunit;

namespace Zenraren.Tests.VeltaVia
{
    public class LoginAccountTests
    {
        public LoginAccountTests()
        {
            TestDatabase.EnsureCreated();
        }

        [Fact]
        public void AccountLogsInWithTheHashTheLoginWindowSends()
        {
            Assert.True(LoginManager.Instance.AddAccount(new base_user_account { v_guid_no = System.Guid.NewGuid().ToString(), v_no = "8001", v_name = "前台", v_password = MD5Helper.MD5ToString("246810") }));

            // The login window hashes what was typed and asks LoginManager with the hash.
            var user = LoginManager.Instance.GetLoginModel("8001", MD5Helper.MD5ToString("246810"));

            Assert.NotNull(user);
            Assert.Equal("前台", user.v_name);
            Assert.Equal("8001", LoginManager.Instance.getLoginerUserNo());
        }

        [Fact]
        public void WrongPasswordOrPlainTextIsRefused()
        {
            Assert.True(LoginManager.Instance.AddAccount(new base_user_account { v_guid_no = System.Guid.NewGuid().ToString(), v_no = "8002", v_name = "收银", v_password = MD5Helper.MD5ToString("13579") }));

            Assert.Null(LoginManager.Instance.GetLoginModel("8002", MD5Helper.MD5ToString("13578")));
            Assert.Null(LoginManager.Instance.GetLoginModel("8002", "13579"));
        }

        [Fact]
        public void HashIsUppercaseHexOfTheText()
        {
            Assert.Equal("E10ADC3949BA59ABBE56E057F20F883E", MD5Helper.MD5ToString("123456"));
        }
    }
}
