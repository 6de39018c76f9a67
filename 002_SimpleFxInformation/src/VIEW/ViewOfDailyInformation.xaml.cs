/*
 * A WPF page that shows daily currency trade information in an editable grid and lets the user
 * save or delete it. The constructor creates the view model, makes it the page's DataContext and
 * binds the grid's rows to its CurrencyTradeList. Save first checks two error states on the view
 * model, then asks for confirmation before calling Save; Delete only asks for confirmation before
 * calling Delete. Both report success or failure from the view model's boolean result in a message
 * box, and Back returns to the previous page in the navigation history.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SimpleFxInformation.VIEWMODEL;
using FxProperty = SimpleFxInformation.Properties.Resources;


namespace SimpleFxInformation.VIEW
{
    /// <summary>
    /// ViewOfDailyInformation.xaml の相互作用ロジック
    /// </summary>
    public partial class ViewOfDailyInformation : Page, IDisposable
    {
        #region　メンバ変数定義

        /// <summary>
        /// Disposedの多重呼出し検出用
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// ViewModel
        /// </summary>
        private ViewModelOfDailyInformation mViewModel;

        #endregion

        #region　コントローラ定義

        /// <summary>
        /// ViewOfDailyInformationウィンドウのコンストラクタ
        /// </summary>
        public ViewOfDailyInformation()
        {
            // This builds the controls declared in the XAML, including DgFxInformation, so it has
            // to run before the grid is referenced below.
            InitializeComponent();

            // 画面のタイトルを設定する
            Title = FxProperty.TITLE_FX_DAIRY_INFORMATION;

            // ViewModelインスタンスを作る        
            mViewModel = new ViewModelOfDailyInformation();

            // ViewModelを画面処理の共有データに設定する
            DataContext = mViewModel;

            // データ列に通貨取引集合を設定する    
            this.DgFxInformation.SetBinding(DataGrid.ItemsSourceProperty, nameof(mViewModel.CurrencyTradeList));
        }

        #endregion

        #region　イベント

        /// <summary>
        /// ボタン[登録(F1)]押下時のイベント
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">実行するイベント</param>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // 負荷多重のエラー状態であれば終了する
            if (mViewModel.HasErrors == true)
            {
                // Both error checks show the same warning and stop before the confirmation dialog,
                // so the user is never asked to confirm a save that cannot go ahead.
                MessageBox.Show(FxProperty.MSG_WARNING_NOT_USED,
                                FxProperty.TITLE_DIALOG_CHECK,
                                MessageBoxButton.OK);
                // Returning here also skips the ExistError check, so that check only runs when
                // HasErrors is false.
                return;
            }

            // 合体エラー状態であれば終了する
            if (mViewModel.ExistError() == true)
            {
                MessageBox.Show(FxProperty.MSG_WARNING_NOT_USED,
                                FxProperty.TITLE_DIALOG_CHECK,
                                MessageBoxButton.OK);
                return;
            }

            // ダイアログを出力する
            var result = MessageBox.Show(FxProperty.MSG_WARNING_CHECK,
                                         FxProperty.TITLE_DIALOG_CHECK,
                                         MessageBoxButton.OKCancel);

            // 「はい」であれば登録機能を呼ぶ
            if (result == MessageBoxResult.OK)
            {
                // 正常終了する
                if (mViewModel.Save() == true)
                {
                    // Only a true result from Save reaches this message; false falls through to
                    // the abnormal-end message.
                    MessageBox.Show(FxProperty.MSG_NORMAL_END,
                                    FxProperty.TITLE_DIALOG_CHECK,
                                    MessageBoxButton.OK);

                    return;
                }
                // 異常終了する
                else
                {
                    // No retry or rollback happens here; the handler only reports the failure and
                    // leaves the view model as Save left it.
                    MessageBox.Show(FxProperty.MSG_ABNORMAL_END,
                                    FxProperty.TITLE_DIALOG_CHECK,
                                    MessageBoxButton.OK);
                }
            }
        }

        /// <summary>
        /// ボタン[削除(F3)]押下時のイベント
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">実行するイベント</param>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Unlike Save, delete has no error-state check, so the confirmation dialog is the only
            // gate before Delete is called.
            var result = MessageBox.Show(FxProperty.MSG_WARNING_DELETE,
                                         FxProperty.TITLE_DIALOG_CHECK,
                                         MessageBoxButton.OKCancel);

            // 「はい」であれば削除機能を呼ぶ
            if (result == MessageBoxResult.OK)
            {
                // 正常終了する
                if (mViewModel.Delete() == true)
                {
                    MessageBox.Show(FxProperty.MSG_NORMAL_END,
                                    FxProperty.TITLE_DIALOG_CHECK,
                                    MessageBoxButton.OK);

                    return;
                }
                // 異常終了する
                else
                {
                    MessageBox.Show(FxProperty.MSG_ABNORMAL_END,
                                    FxProperty.TITLE_DIALOG_CHECK,
                                    MessageBoxButton.OK);
                }
            }
        }

        /// <summary>
        /// ボタン[戻る(F12)]押下時のメソッド
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">実行するイベント</param>
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // 画面遷移を、メインウィンドを表示し本ウィンドを閉じるを実施する                        
            this.NavigationService.GoBack();
        }

        /// <summary>
        /// データーグリッドがフォーカスされた時のイベント
        /// </summary>
        /// <param name="sender">イベントの発生元であるデーターグリッド</param>
        /// <param name="e">実行するイベント</param>
        private void DgFxInformation_GotFocus(object sender, RoutedEventArgs e)
        {
            // The exact type comparison fires only when focus lands on a DataGridCell itself. When
            // an editing control inside a cell takes focus, it is the original source instead, so
            // editing is not restarted.
            if (e.OriginalSource.GetType() == typeof(System.Windows.Controls.DataGridCell))
            {
                DataGrid data = (DataGrid)sender;
                // Passing the focus event starts edit mode on the current cell as soon as it is
                // focused, instead of waiting for a second click or key press.
                data.BeginEdit(e);
            }
        }
        #endregion

        #region　メソッド定義

        /// <summary>
        /// Dispose処理
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls harmless; nothing is released here, whatever
            // the value of disposing.
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        /// <summary>
        /// Dispose処理
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // This tells the garbage collector not to run a finalizer for this object, because
            // disposal has already been done through this call.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
