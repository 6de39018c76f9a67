using System.Windows;

namespace SimpleFxInformation
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
    }
}
