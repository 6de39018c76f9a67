/*
 * Backs a screen that lists daily rate records for one currency pair and lets them be saved or
 * deleted. The constructor asks ModelOfDailyInformationAccess to build the initial list and throws
 * if that fails. Setting SelectCurrencyPair validates the pair, asks the access object to filter,
 * records any error through the base class, and then re-points CurrencyTradeList at the access
 * object's collection. Save and Delete pass straight through to the access object and announce the
 * list only when it reports success.
 */
using SimpleFxInformation.MODEL;
using SimpleFxInformation.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SimpleFxInformation.VIEWMODEL
{
    /// <summary>
    /// 日別レートの取引情報のViewModelクラス
    /// </summary>
    internal class ViewModelOfDailyInformation : ViewModeOfBase
    {
        #region プロパティ

        private ModelOfDailyInformationAccess mModel;

        /// <summary>
        /// 通貨ペアリスト
        /// </summary>
        public List<string> CurrencyPairList
        {
            get { return mModel.CurrencyPairList; }
        }

        /// <summary>
        /// 通貨ペア
        /// </summary>
        private string mSelectCurrencyPair = string.Empty;
        public string SelectCurrencyPair
        {
            get { return mSelectCurrencyPair; }
            set
            {
                // 以前のエラーをクリア
                ResetError("SelectCurrencyPair");
                // An empty value leaves the previously chosen pair in place; only the error is
                // recorded.
                if (string.IsNullOrEmpty(value))
                {
                    // 未入力エラー
                    AddError("SelectCurrencyPair", Resources.MSG_ERR_NOINPUT);
                }
                else
                {
                    mSelectCurrencyPair = value;

                    // リストの作成
                    if (!SelectedList(value))
                    {
                        // 該当データなし
                        AddError("SelectCurrencyPair", Resources.MSG_ERR_NO_MATCHING_DATA);
                    }
                }
                // エラーを通知
                RaiseErrorsChanged("SelectCurrencyPair");

                // These notices run whether or not the filter found data, so the grid is re-bound
                // to whatever collection the access object holds now, even after an error.
                OnPropertyChanged("SelectCurrencyPair");

                // Gridを更新
                CurrencyTradeList = mModel.CurrencyRateList;
                OnPropertyChanged("CurrencyTradeList");
            }
        }

        /// <summary>
        /// 為替レートリスト
        /// </summary>
        public ObservableCollection<ModelOfDailyInformation> CurrencyTradeList
        {
            get;
            set;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// リストの取得
        /// </summary>
        /// <returns></returns>
        private bool SelectedList(string currencypair)
        {
            bool ret = mModel.SelectedList(currencypair);
            if (ret)
            {
                // The setter announces the same property again after it re-reads the access
                // object's list.
                OnPropertyChanged("CurrencyTradeList");
            }
            return ret;
        }

        /// <summary>
        /// 取引結果保存前にエラーがあることを確認
        /// </summary>
        /// <returns></returns>
        public bool ExistError()
        {
            // The answer comes from the access object, not from this view model's own error set.
            return mModel.ExistError();
        }

        /// <summary>
        /// リストのテーブルへの反映
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            bool ret = mModel.Save();
            if (ret)
            {
                OnPropertyChanged("CurrencyTradeList");
            }
            return ret;
        }

        /// <summary>
        /// DBからレコードを削除
        /// </summary>
        /// <returns></returns>
        public bool Delete()
        {
            bool ret = mModel.Delete();
            if (ret)
            {
                OnPropertyChanged("CurrencyTradeList");
            }
            return ret;
        }

        #endregion

        #region コンストラクトとデストラクタ

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public ViewModelOfDailyInformation()
        {
            // A failed initial load makes construction throw, so an instance cannot exist without
            // its list.
            mModel = new ModelOfDailyInformationAccess();

            // 為替情報リストの作成
            if (mModel.CreateInitialList())
            {
                CurrencyTradeList = mModel.CurrencyRateList;
                OnPropertyChanged("CurrencyTradeList");
            }
            else
            {
                throw new Exception(Resources.MSG_ERR_LOGICAL);
            }
        }

        #endregion
    }
}
