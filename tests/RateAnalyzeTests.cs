using System.Linq;
using Xunit;
using SimpleFxInformation.VIEWMODEL;

namespace Tests
{
    [Collection(DataFile.Name)]
    public class RateAnalyzeTests
    {
        public RateAnalyzeTests() => DataFile.Clean();

        private static ViewModelOfDailyRateAnalyze Enter(string pair, string day, string high, string low, string close)
        {
            var vm = new ViewModelOfDailyRateAnalyze();
            vm.CurrencyPair = pair;
            vm.TradingDate = day;
            vm.HighBidOfDay = high;
            vm.LowBidOfDay = low;
            vm.EndBidOfDay = close;
            return vm;
        }

        [Fact]
        public void LevelsAreComputedAndTheRecordIsAdded()
        {
            var vm = Enter("USDJPY", "2020/01/02", "110", "100", "106");

            Assert.False(vm.HasErrors);
            Assert.Equal("105.333", vm.PointOfVallance);
            Assert.Equal("110.667", vm.R1);
            Assert.Equal("100.667", vm.S1);
            Assert.Equal("115.333", vm.R2);
            Assert.Equal("95.333", vm.S2);
            Assert.Equal("120.667", vm.HBOP);
            Assert.Equal("90.667", vm.LBOP);
            Assert.Equal("107.693", vm.LowOfR0);
            Assert.Equal("108.423", vm.MiddleOfR0);
            Assert.Equal("109.153", vm.HighOfR0);

            Assert.True(vm.Add());

            var row = Assert.Single(new ViewModelOfDailyInformation().CurrencyTradeList);
            Assert.Equal("USDJPY", row.CurrencyPair);
            Assert.Equal("2020/01/02", row.TradingDay);
            Assert.Equal("106", row.EndBidOfDay);
        }
    }
}
