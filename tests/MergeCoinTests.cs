using GameProject;
using Xunit;

namespace Tests
{
    // Coins are a mantissa and a unit letter; every price, payout and balance goes through these rules.
    public class MergeCoinTests
    {
        [Fact]
        public void AddingCarriesIntoTheNextUnitAndSubtractingBorrowsBack()
        {
            MergeCoin sum = new MergeCoin(750f, '@') + new MergeCoin(500f, '@');
            Assert.Equal("1.25A", sum.GetShowPrice());
            Assert.True(sum > 1000f);
            MergeCoin rest = sum - new MergeCoin(1000f, '@');
            Assert.Equal("250 ", rest.GetShowPrice());
            Assert.True(new MergeCoin(2.5f, 'C') + new MergeCoin(999f, '@') >= new MergeCoin(2.5f, 'C'));
            Assert.Equal("12B", new MergeCoin(12.7f, 'B').GetShowPriceByChest());
        }
    }
}
