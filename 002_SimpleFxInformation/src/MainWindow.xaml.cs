/*
 * Menu window: both buttons take their captions from the string resources, and each click loads a
 * newly built page into the FrmMain frame, either the rate analysis page or the daily information
 * page.
 */
using System.Windows;
using SimpleFxInformation.VIEW;
using FxProperty = SimpleFxInformation.Properties.Resources;

namespace SimpleFxInformation
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        #region　コントローラ定義

        /// <summary>
        /// メインウィンドウのコンストラクタ
        /// </summary>
        public MainWindow()
        {
            // This must run first, because it builds the named controls from the XAML; until then
            // BtnDailyRateAnalyze and BtnDailyInformation are null.
            InitializeComponent();

            // 各画面へのボタンに画面のタイトルを設定する
            BtnDailyRateAnalyze.Content = FxProperty.TITLE_FX_DAIRY_ANALYZE;
            BtnDailyInformation.Content = FxProperty.TITLE_FX_DAIRY_INFORMATION;
        }

        #endregion

        #region　イベント

        /// <summary>
        /// レート分析画面へ遷移する（戻るボタンでメニューへ戻る）
        /// </summary>
        private void BtnDailyRateAnalyze_Click(object sender, RoutedEventArgs e)
        {
            // 画面ごとにデータファイルを読み直すため、毎回新しい画面を生成する
            FrmMain.Navigate(new ViewOfDailyRateAnalyze());
        }

        /// <summary>
        /// 日別取引情報画面へ遷移する（戻るボタンでメニューへ戻る）
        /// </summary>
        private void BtnDailyInformation_Click(object sender, RoutedEventArgs e)
        {
            // A new page is built on every click, the same as for the analysis page.
            FrmMain.Navigate(new ViewOfDailyInformation());
        }

        #endregion
    }
}
