/*
 * A WPF page for adding, updating and deleting a daily rate entry. The constructor sets a
 * localized title and binds the page to a new ViewModelOfDailyRateAnalyze. Each of the three
 * action buttons follows the same sequence: check that a currency pair and a trading date are
 * chosen, ask for confirmation, call the matching view model method, and report its boolean result
 * in a message box. The back button returns to the previous page in the navigation history, and
 * Dispose only records that it ran.
 */
using SimpleFxInformation.VIEWMODEL;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SimpleFxInformation.VIEW
{
    /// <summary>
    /// ViewOfDailyRateAnalyze.xaml の相互作用ロジック
    /// </summary>
    public partial class ViewOfDailyRateAnalyze : Page, IDisposable
    {
        #region メンバ変数  

        /// <summary>
        /// Set by the first call to Dispose(bool); any later call finds it already true and does
        /// nothing.
        /// </summary>
        private bool _disposed = false;

        // 画面制御用
        private ViewModelOfDailyRateAnalyze mViewModel;

        #endregion

        #region 内部処理  

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ViewOfDailyRateAnalyze()
        {
            // InitializeComponent must run first so that named controls such as CmbCurrencyPair
            // and DpTradingDate exist; the view model created below is kept in mViewModel, and all
            // three action buttons call that same instance.
            InitializeComponent();

            //
            // ページタイトルの取得(多言語対応)
            //
            Title = global::SimpleFxInformation.Properties.Resources.TITLE_FX_DAIRY_ANALYZE;

            // ViewModelOfDailyRateAnalyzeクラスのインスタンスの生成
            mViewModel = new ViewModelOfDailyRateAnalyze();

            // DataContextにViewModelOfDailyRateAnalyzeの設定
            DataContext = mViewModel;

        }

        /// <summary>
        /// Disposable デザインパターン  
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only the first call changes the flag; the disposing argument is not used and nothing
            // is released here.
            if (!_disposed)
            {
                _disposed = true;
            }
            return;
        }

        /// <summary>
        /// 追加ボタンが押下されたときに呼び出される内部処理
        /// </summary>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {

            // 空チェック

            if (string.IsNullOrEmpty(CmbCurrencyPair.SelectedItem?.ToString()))
            {
                // エラーメッセージ出力
                MessageBox.Show(global::SimpleFxInformation.Properties.Resources.MSG_WARNING_NOT_USED, global::SimpleFxInformation.Properties.Resources.TITLE_DIALOG_CHECK, MessageBoxButton.OK);
                // SelectedItem is null when no currency pair is chosen, so the null-conditional
                // call yields null and the warning is shown; an item whose ToString returns an
                // empty string is rejected the same way.
                return;
            }

            // SelectedDate is a nullable DateTime, and a nullable with no value returns an empty
            // string from ToString, so this check catches a missing trading date.
            if (string.IsNullOrEmpty(DpTradingDate.SelectedDate.ToString()))
            {
                // エラーメッセージ出力
                MessageBox.Show(global::SimpleFxInformation.Properties.Resources.MSG_WARNING_NOT_USED, global::SimpleFxInformation.Properties.Resources.TITLE_DIALOG_CHECK, MessageBoxButton.OK);
                return;
            }

            //クエリを実行する前に、お知らせする

            if (MessageBox.Show(global::SimpleFxInformation.Properties.Resources.MSG_WARNING_CHECK, global::SimpleFxInformation.Properties.Resources.TITLE_DIALOG_CHECK, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Add takes no arguments, so the checks above only decide whether the call
                // happens; a false result is reported with the abnormal-end message, and choosing
                // Cancel in the dialog skips the call and shows nothing further.
                if (mViewModel.Add() == true)
                {
                    // 完了メッセージ出力
                    MessageBox.Show(global::SimpleFxInformation.Properties.Resources.MSG_NORMAL_END, global::SimpleFxInformation.Properties.Resources.TITLE_DIALOG_CHECK, MessageBoxButton.OK);

                }
                else
                {
                    // エラーメッセージ出力
                    MessageBox.Show(global::SimpleFxInformation.Properties.Resources.MSG_ABNORMAL_END, global::SimpleFxInformation.Properties.Resources.TITLE_DIALOG_CHECK, MessageBoxButton.OK);

                }


            }
        }
        
        /// <summary>
        /// 更新ボタンが押下されたときに呼び出される内部処理
        /// </summary>
        private void BtnUpdate_Click(object sender, RoutedEventArgs e)
        {

            // 空チェック

            if (string.IsNullOrEmpty(CmbCurrencyPair.SelectedItem?.ToString()))
            {
                // エラーメッセージ出力
                MessageBox.Show(global::SimpleFxInformation.Properties.Resources.MSG_WARNING_NOT_USED, global::SimpleFxInformation.Properties.Resources.TITLE_DIALOG_CHECK, MessageBoxButton.OK);
                return;
            }

            if (string.IsNullOrEmpty(DpTradingDate.SelectedDate.ToString()))
            {
                // エラーメッセージ出力
                MessageBox.Show(global::SimpleFxInformation.Properties.Resources.MSG_WARNING_NOT_USED, global::SimpleFxInformation.Properties.Resources.TITLE_DIALOG_CHECK, MessageBoxButton.OK);
                return;
            }

            //クエリを実行する前に、お知らせする

            if (MessageBox.Show(global::SimpleFxInformation.Properties.Resources.MSG_WARNING_CHECK, global::SimpleFxInformation.Properties.Resources.TITLE_DIALOG_CHECK, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Same checks and confirmation text as adding; only the view model method differs.
                if (mViewModel.Update() == true)
                {
                    // 完了メッセージ出力
                    MessageBox.Show(global::SimpleFxInformation.Properties.Resources.MSG_NORMAL_END, global::SimpleFxInformation.Properties.Resources.TITLE_DIALOG_CHECK, MessageBoxButton.OK);

                }
                else
                {
                    // エラーメッセージ出力
                    MessageBox.Show(global::SimpleFxInformation.Properties.Resources.MSG_ABNORMAL_END, global::SimpleFxInformation.Properties.Resources.TITLE_DIALOG_CHECK, MessageBoxButton.OK);

                }

            }
        }

        /// <summary>
        ///  削除ボタンが押下されたときに呼び出される内部処理
        /// </summary>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            // 空チェック

            if (string.IsNullOrEmpty(CmbCurrencyPair.SelectedItem?.ToString()))
            {
                // エラーメッセージ出力
                MessageBox.Show(global::SimpleFxInformation.Properties.Resources.MSG_WARNING_NOT_USED, global::SimpleFxInformation.Properties.Resources.TITLE_DIALOG_CHECK, MessageBoxButton.OK);
                return;
            }

            if (string.IsNullOrEmpty(DpTradingDate.SelectedDate.ToString()))
            {
                // エラーメッセージ出力
                MessageBox.Show(global::SimpleFxInformation.Properties.Resources.MSG_WARNING_NOT_USED, global::SimpleFxInformation.Properties.Resources.TITLE_DIALOG_CHECK, MessageBoxButton.OK);
                return;
            }

            //クエリを実行する前に、お知らせする

            if (MessageBox.Show(global::SimpleFxInformation.Properties.Resources.MSG_WARNING_DELETE, global::SimpleFxInformation.Properties.Resources.TITLE_DIALOG_CHECK, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Deletion asks with its own warning text (MSG_WARNING_DELETE), while add and
                // update share MSG_WARNING_CHECK.
                if (mViewModel.Delete() == true)
                {
                    // 完了メッセージ出力
                    MessageBox.Show(global::SimpleFxInformation.Properties.Resources.MSG_NORMAL_END, global::SimpleFxInformation.Properties.Resources.TITLE_DIALOG_CHECK, MessageBoxButton.OK);

                }
                else
                {
                    // エラーメッセージ出力
                    MessageBox.Show(global::SimpleFxInformation.Properties.Resources.MSG_ABNORMAL_END, global::SimpleFxInformation.Properties.Resources.TITLE_DIALOG_CHECK, MessageBoxButton.OK);

                }

            }

        }

        /// <summary>
        ///  戻るボタンが押下されたときに呼び出される内部処理
        /// </summary>
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // Depends on the navigation history holding a previous page to return to.
            this.NavigationService.GoBack();
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Disposable デザインパターン  
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared in this class, so suppressing finalization only has an
            // effect if a subclass adds one.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
