using System;
using System.IO;
using System.Xml.Linq;
using Xunit;
using SimpleFxInformation.Properties;
using SimpleFxInformation.VIEWMODEL;

namespace Tests
{
    /// <summary>
    /// The app's data file, shared by every test that goes through the app's models.
    /// </summary>
    [CollectionDefinition(Name)]
    public class DataFile
    {
        public const string Name = "DataFile";

        public static string FilePath => AppDomain.CurrentDomain.BaseDirectory + Resources.FOLDER_NAME + Resources.FILE_NAME;

        /// <summary>Starts a test from no data file.</summary>
        public static void Clean()
        {
            File.Delete(FilePath);
        }

        public static XElement Load() => XElement.Load(FilePath);

        public static XElement Record(string pair, string day) =>
            Load().Element("PAIR_" + pair)?.Element("DAY_" + day.Replace("/", "X"));

        /// <summary>Types a record into a new analysis screen, as a user would.</summary>
        internal static ViewModelOfDailyRateAnalyze Enter(string pair, string day, string high, string low, string close)
        {
            var vm = new ViewModelOfDailyRateAnalyze();
            vm.CurrencyPair = pair;
            vm.TradingDate = day;
            vm.HighBidOfDay = high;
            vm.LowBidOfDay = low;
            vm.EndBidOfDay = close;
            return vm;
        }
    }
}
