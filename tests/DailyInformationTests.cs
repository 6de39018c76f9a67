/*
 * Tests for the daily information screen, which lists stored records, filters them by currency
 * pair, saves edited rows and deletes flagged rows. Records are put in through the analysis
 * screen's view model, by way of DataFile.Enter. The results are then checked both in the view
 * model's list and in the XML file that DataFile reads.
 */
using System.IO;
using System.Linq;
using Xunit;
using SimpleFxInformation.Properties;
using SimpleFxInformation.VIEWMODEL;

namespace Tests
{
    /// <summary>
    /// Every class in this collection uses the one data file, and xUnit runs tests of the same
    /// collection one after another, so no test can change the file while another is reading it.
    /// </summary>
    [Collection(DataFile.Name)]
    public class DailyInformationTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with the data file
        /// deleted.
        /// </summary>
        public DailyInformationTests() => DataFile.Clean();

        [Fact]
        public void RecordsAreListedFilteredSavedAndDeleted()
        {
            Assert.True(DataFile.Enter("USDJPY", "2020/01/02", "110", "100", "106").Add());
            Assert.True(DataFile.Enter("USDJPY", "2020/01/03", "111", "101", "107").Add());
            Assert.True(DataFile.Enter("EURJPY", "2020/01/02", "121", "119", "120").Add());

            var vm = new ViewModelOfDailyInformation();
            // Before any pair is chosen, every record of every pair is listed.
            Assert.Equal(3, vm.CurrencyTradeList.Count);

            vm.SelectCurrencyPair = "USDJPY";
            Assert.False(vm.HasErrors);
            // After filtering, only the USDJPY rows remain, listed by trading day.
            Assert.Equal(new[] { "2020/01/02", "2020/01/03" }, vm.CurrencyTradeList.Select(r => r.TradingDay));
            Assert.All(vm.CurrencyTradeList, r => Assert.Equal("USDJPY", r.CurrencyPair));

            // This edits the row for 2020/01/03. The check for errors comes first because Save is
            // meant to run only on a list with no errors; the new close is then read back from
            // PAIR_USDJPY/DAY_2020X01X03 in the file.
            vm.CurrencyTradeList[1].EndBidOfDay = "109";
            Assert.False(vm.ExistError());
            Assert.True(vm.Save());
            Assert.Equal("109", DataFile.Record("USDJPY", "2020/01/03").Element("END_BID").Value);

            // Only the flagged row is deleted, both from the file and from the list. The EURJPY
            // record on the same day must stay.
            vm.CurrencyTradeList[0].DeleteFlag = true;
            Assert.True(vm.Delete());
            Assert.Null(DataFile.Record("USDJPY", "2020/01/02"));
            Assert.Equal("2020/01/03", Assert.Single(vm.CurrencyTradeList).TradingDay);
            Assert.NotNull(DataFile.Record("EURJPY", "2020/01/02"));
        }

        [Fact]
        public void ScreenOpensOnAnEmptyStore()
        {
            // The screen has to open even though the data file does not exist yet.
            Assert.False(File.Exists(DataFile.FilePath));
            var vm = new ViewModelOfDailyInformation();
            Assert.Empty(vm.CurrencyTradeList);

            vm.SelectCurrencyPair = "USDJPY";
            // Choosing a pair that has no records puts an error on the SelectCurrencyPair property
            // instead of throwing.
            Assert.Contains(Resources.MSG_ERR_NO_MATCHING_DATA, vm.GetErrorsG("SelectCurrencyPair"));
            Assert.Empty(vm.CurrencyTradeList);
        }

        [Fact]
        public void PairEmptiedByDeleteListsNoBlankRow()
        {
            Assert.True(DataFile.Enter("USDJPY", "2020/01/02", "110", "100", "106").Add());
            Assert.True(DataFile.Enter("EURJPY", "2020/01/02", "121", "119", "120").Add());
            // Deleting through the analysis view model removes the day but leaves an empty
            // PAIR_EURJPY element in the file, as the next assert shows; the list built afterwards
            // must not show that element as a blank row.
            var analyze = DataFile.Enter("EURJPY", "2020/01/02", "121", "119", "120");
            Assert.True(analyze.Delete());
            Assert.NotNull(DataFile.Load().Element("PAIR_EURJPY"));

            var vm = new ViewModelOfDailyInformation();
            Assert.Equal("USDJPY", Assert.Single(vm.CurrencyTradeList).CurrencyPair);
            Assert.False(vm.ExistError());
        }
    }
}
