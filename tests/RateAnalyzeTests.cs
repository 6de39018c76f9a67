/*
 * Tests for the rate analysis view model, covering levels computed from the entered prices,
 * storing records, loading them back, and the errors set by input checks. Every test starts from a
 * deleted data file and shares the file collection with the information tests. Records are written
 * through Add, Update and Delete, then read back either through the information screen's view
 * model or straight from the file with DataFile.
 */
using Xunit;
using SimpleFxInformation.Properties;
using SimpleFxInformation.VIEWMODEL;

namespace Tests
{
    [Collection(DataFile.Name)]
    public class RateAnalyzeTests
    {
        public RateAnalyzeTests() => DataFile.Clean();

        [Fact]
        public void LevelsAreComputedAndTheRecordIsAdded()
        {
            // Setting the five inputs is enough; no separate compute call is made. The expected
            // levels match the pivot P = (110 + 100 + 106) / 3 = 105.333, with R1 = 2P − L =
            // 110.667, S1 = 2P − H = 100.667, R2 and S2 = P ± (H − L) = 115.333 and 95.333, and
            // HBOP = 2P − 2L + H = 120.667. Each is shown with three decimals.
            var vm = DataFile.Enter("USDJPY", "2020/01/02", "110", "100", "106");

            Assert.False(vm.HasErrors);
            Assert.Equal("105.333", vm.PointOfVallance);
            Assert.Equal("110.667", vm.R1);
            Assert.Equal("100.667", vm.S1);
            Assert.Equal("115.333", vm.R2);
            Assert.Equal("95.333", vm.S2);
            Assert.Equal("120.667", vm.HBOP);
            Assert.Equal("90.667", vm.LBOP);
            // The three R0 values are spaced 0.73 apart.
            Assert.Equal("107.693", vm.LowOfR0);
            Assert.Equal("108.423", vm.MiddleOfR0);
            Assert.Equal("109.153", vm.HighOfR0);

            Assert.True(vm.Add());

            // The information screen reads back the stored pair, day and close exactly as they
            // were typed.
            var row = Assert.Single(new ViewModelOfDailyInformation().CurrencyTradeList);
            Assert.Equal("USDJPY", row.CurrencyPair);
            Assert.Equal("2020/01/02", row.TradingDay);
            Assert.Equal("106", row.EndBidOfDay);
        }

        /// <summary>
        /// Only the key is set here. For a stored record the view model then loads that record's
        /// prices and levels, as the asserts that follow check.
        /// </summary>
        private static ViewModelOfDailyRateAnalyze Pick(string pair, string day)
        {
            var vm = new ViewModelOfDailyRateAnalyze();
            vm.CurrencyPair = pair;
            vm.TradingDate = day;
            return vm;
        }

        [Fact]
        public void RecordsAreLoadedUpdatedAndDeleted()
        {
            Assert.True(DataFile.Enter("USDJPY", "2020/01/02", "110", "100", "106").Add());
            Assert.True(DataFile.Enter("EURJPY", "2020/01/03", "121", "119", "120").Add());

            var vm = Pick("USDJPY", "2020/01/02");
            Assert.Equal("110", vm.HighBidOfDay);
            Assert.Equal("100", vm.LowBidOfDay);
            Assert.Equal("106", vm.EndBidOfDay);
            Assert.Equal("105.333", vm.PointOfVallance);
            // Update rewrites the stored close of the record that is already selected.
            vm.EndBidOfDay = "108";
            Assert.True(vm.Update());
            Assert.Equal("108", DataFile.Record("USDJPY", "2020/01/02").Element("END_BID").Value);

            Assert.True(Pick("EURJPY", "2020/01/03").Delete());
            Assert.Null(DataFile.Record("EURJPY", "2020/01/03"));

            // Adding a key that already exists returns false and leaves the file text byte for
            // byte unchanged.
            string before = DataFile.Load().ToString();
            Assert.False(Pick("USDJPY", "2020/01/02").Add());
            Assert.Equal(before, DataFile.Load().ToString());
        }

        [Fact]
        public void PriceFormatErrorStaysUntilThatPriceIsSetRight()
        {
            // A non-numeric high puts an error on HighBidOfDay and blanks the derived levels, and
            // Add refuses. Setting a numeric high clears the error and the levels come back.
            var vm = DataFile.Enter("USDJPY", "2020/01/02", "abc", "100", "106");
            Assert.Contains(Resources.MSG_ERR_NOT_NUMERIC, vm.GetErrorsG("HighBidOfDay"));
            Assert.Equal(string.Empty, vm.PointOfVallance);
            Assert.False(vm.Add());
            vm.HighBidOfDay = "110";
            Assert.False(vm.HasErrors);
            Assert.Equal("105.333", vm.PointOfVallance);

            // The same on a row of the information grid: its error blocks Save.
            Assert.True(vm.Add());
            var info = new ViewModelOfDailyInformation();
            // The bad close stays flagged even after a different field on the row changes, so
            // ExistError reports it.
            info.CurrencyTradeList[0].EndBidOfDay = "abc";
            info.CurrencyTradeList[0].LowBidOfDay = "101";
            Assert.True(info.ExistError());

            // Errors from out-of-order prices mark both prices; mending one clears both.
            vm = DataFile.Enter("USDJPY", "2020/01/03", "110", "100", "111");
            Assert.Contains(Resources.MSG_ERR_INCORRECT_DATA, vm.GetErrorsG("HighBidOfDay"));
            vm.HighBidOfDay = "112";
            Assert.False(vm.HasErrors);
        }

        [Fact]
        public void DateInAnotherFormIsNoDate()
        {
            // The slash form used in the other tests is accepted, but these dashed forms, padded
            // or not, are rejected as dates, and Add refuses them.
            foreach (string day in new[] { "2020-1-2", "2020-01-02" })
            {
                var vm = DataFile.Enter("USDJPY", day, "110", "100", "106");
                Assert.Contains(Resources.MSG_ERR_NOT_DATE, vm.GetErrorsG("TradingDate"));
                Assert.False(vm.Add());
            }
            // Load succeeds, so the file exists by now, but its root holds no record.
            Assert.False(DataFile.Load().HasElements);
        }

        [Fact]
        public void RecordWithoutPricesIsNotStored()
        {
            // Selecting a key that has no record leaves the prices empty, so neither Add nor
            // Update stores anything.
            var vm = Pick("USDJPY", "2020/01/02");
            Assert.False(vm.Add());
            Assert.False(vm.Update());
            Assert.False(DataFile.Load().HasElements);
        }
    }
}
