using System;
using System.IO;
using System.Xml.Linq;
using Xunit;
using SimpleFxInformation.Properties;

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
    }
}
