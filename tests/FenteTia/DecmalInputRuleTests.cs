using FenteTia.Controls.TextBoxs;
using Xunit;

namespace Zenraren.Tests.FenteTia
{
    // The numeric text boxes (ZenrarenDecmalTextBoxEx) filter each keystroke through this rule:
    // the text as it would read after the keystroke is accepted or refused.
    public class DecmalInputRuleTests
    {
        [Fact]
        public void MoneyBoxTakesTwoDecimalsAndNoMore()
        {
            Assert.True(DecmalInputRule.Accepts(InputType.Money, "12.34", null, false, false));
            Assert.False(DecmalInputRule.Accepts(InputType.Money, "12.345", null, false, false));
            Assert.False(DecmalInputRule.Accepts(InputType.Money, "-1", null, false, false));
        }

        [Fact]
        public void RangeBoxRefusesValuesAboveMax()
        {
            Assert.True(DecmalInputRule.Accepts(InputType.RangeNumber, "100", 100m, false, false));
            Assert.False(DecmalInputRule.Accepts(InputType.RangeNumber, "100.5", 100m, false, false));
        }

        [Fact]
        public void IntegerAndOnlyNumBoxesRefuseDecimalPointAndLetters()
        {
            Assert.False(DecmalInputRule.Accepts(InputType.Intenger, "1.5", null, false, false));
            Assert.False(DecmalInputRule.Accepts(InputType.Money, "1.5", null, true, false));
            Assert.False(DecmalInputRule.Accepts(InputType.Decmal, "A12", null, false, false));
            Assert.True(DecmalInputRule.Accepts(InputType.Decmal, "A12", null, false, true));
        }

        [Fact]
        public void SignedDecimalBoxAcceptsMinusWhileTyping()
        {
            Assert.True(DecmalInputRule.Accepts(InputType.Decimal, "-", null, false, false));
            Assert.True(DecmalInputRule.Accepts(InputType.Decimal, "-3.", null, false, false));
            Assert.False(DecmalInputRule.Accepts(InputType.Decimal, "3-", null, false, false));
        }
    }
}
