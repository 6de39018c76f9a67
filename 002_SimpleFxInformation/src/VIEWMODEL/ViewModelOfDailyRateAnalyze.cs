/*
 * Drives a form where a currency pair and a trading day select a daily record, whose high, low and
 * end bids can be edited, added, updated or deleted, while a set of derived levels is shown
 * read-only. Every property reads and writes one ModelOfDailyRate instance, mFxData, whose
 * validation errors are copied into this view model's own error set under the view's names, with
 * TradingDay filed as TradingDate. Choosing a pair or a day with no key errors reloads mFxData
 * from the access object, while editing a bid reruns the checks on all five fields. After each
 * change the derived values are announced again, so the view reads them afresh.
 */
using SimpleFxInformation.MODEL;
using System.Collections.Generic;

namespace SimpleFxInformation.VIEWMODEL
{
    /// <summary>
    /// レート分析のViewModelクラス
    /// </summary>
    internal class ViewModelOfDailyRateAnalyze : ViewModeOfBase
    {
        #region プロパティ

        private ModelOfDailyRateAnalyzeAccess mModel;
        /// <summary>
        /// This field is not fixed: GetData, Add and Delete each swap in a new instance obtained
        /// from the access object.
        /// </summary>
        private ModelOfDailyRate mFxData;

        /// <summary>
        /// 通貨ペアリスト
        /// </summary>
        public List<string> CurrencyPairList
        {
            get { return mModel.CurrencyPairList; }
        }

        // 通常プロパティ
        #region 通貨ペア

        public string CurrencyPair
        {
            get { return mFxData.CurrencyPair; }
            set
            {
                // 以前のエラーをクリア
                ResetError("CurrencyPair");

                bool ret = true;
                // The value is stored in the record first, and the record's own errors for it are
                // then copied here under this view model's name.
                mFxData.CurrencyPair = value;

                foreach (string err in mFxData.GetErrors("CurrencyPair"))
                {
                    AddError("CurrencyPair", err);
                    ret = false;
                }

                // Only CurrencyPair is announced here; the TradingDate errors copied below are
                // added without an ErrorsChanged notice from this setter.
                RaiseErrorsChanged("CurrencyPair");

                // The day's errors are checked as well, so the lookup below runs only when neither
                // key has an error.
                foreach (string err in mFxData.GetErrors("TradingDay"))
                {
                    AddError("TradingDate", err);
                    ret = false;
                }

                if (ret)
                {
                    // The bid fields are announced only when the lookup returns a record, because
                    // the record itself has just been replaced.
                    if (GetData())
                    {
                        OnPropertyChanged("HighBidOfDay");
                        OnPropertyChanged("LowBidOfDay");
                        OnPropertyChanged("EndBidOfDay");
                    }
                }

                // This runs even when validation failed, so the derived values are read again from
                // the record as it now stands.
                CommonPropertyChange();
            }
        }
        #endregion

        #region 取引日
        public string TradingDate
        {
            get { return mFxData.TradingDay; }
            set
            {
                // 以前のエラーをクリア
                ResetError("TradingDate");

                bool ret = true;
                // This mirrors the CurrencyPair setter with the roles of the two keys swapped;
                // here only TradingDate errors are announced.
                mFxData.TradingDay = value;

                foreach (string err in mFxData.GetErrors("TradingDay"))
                {
                    AddError("TradingDate", err);
                    ret = false;
                }

                foreach (string err in mFxData.GetErrors("CurrencyPair"))
                {
                    AddError("CurrencyPair", err);
                    ret = false;
                }
                // エラーを通知
                RaiseErrorsChanged("TradingDate");

                if (ret)
                {
                    if (GetData())
                    {
                        OnPropertyChanged("HighBidOfDay");
                        OnPropertyChanged("LowBidOfDay");
                        OnPropertyChanged("EndBidOfDay");
                    }
                }

                CommonPropertyChange();
            }
        }
        #endregion

        #region 高値

        public string HighBidOfDay
        {
            get { return mFxData.HighBidOfDay; }
            set
            {
                // A bid edit changes the record in place and does not reload it; CommonCheck then
                // rebuilds the error list of every field, not just this one.
                mFxData.HighBidOfDay = value;
                CommonCheck();
                OnPropertyChanged("HighBidOfDay");

                CommonPropertyChange();
            }
        }
        #endregion

        #region 安値

        public string LowBidOfDay
        {
            get { return mFxData.LowBidOfDay; }
            set
            {
                mFxData.LowBidOfDay = value;
                CommonCheck();
                OnPropertyChanged("LowBidOfDay");

                CommonPropertyChange();
            }
        }
        #endregion

        #region 終値

        public string EndBidOfDay
        {
            get { return mFxData.EndBidOfDay; }
            set
            {
                mFxData.EndBidOfDay = value;
                CommonCheck();
                OnPropertyChanged("EndBidOfDay");

                CommonPropertyChange();
            }
        }
        #endregion


        // 読み出し専用プロパティ
        public string HBOP => mFxData.HBOP;
        /// <summary>
        /// These values are read straight from the record and have no setters here, so the view
        /// learns of changes only through CommonPropertyChange.
        /// </summary>
        public string R2 => mFxData.R2;
        public string R1 => mFxData.R1;
        public string PointOfVallance => mFxData.PointOfVallance;
        public string S1 => mFxData.S1;
        public string S2 => mFxData.S2;
        public string LBOP => mFxData.LBOP;
        public string LowOfR2 => mFxData.LowOfR2;
        public string MiddleOfR2 => mFxData.MiddleOfR2;
        public string HighOfR2 => mFxData.HighOfR2;
        public string LowOfR1 => mFxData.LowOfR1;
        public string MiddleOfR1 => mFxData.MiddleOfR1;
        public string HighOfR1 => mFxData.HighOfR1;
        public string LowOfR0 => mFxData.LowOfR0;
        public string MiddleOfR0 => mFxData.MiddleOfR0;
        public string HighOfR0 => mFxData.HighOfR0;
        public string LowOfS0 => mFxData.LowOfS0;
        public string MiddleOfS0 => mFxData.MiddleOfS0;
        public string HighOfS0 => mFxData.HighOfS0;
        public string LowOfS1 => mFxData.LowOfS1;
        public string MiddleOfS1 => mFxData.MiddleOfS1;
        public string HighOfS1 => mFxData.HighOfS1;
        public string LowOfS2 => mFxData.LowOfS2;
        public string MiddleOfS2 => mFxData.MiddleOfS2;
        public string HighOfS2 => mFxData.HighOfS2;
        #endregion

        #region コンストラクトとデストラクタ

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public ViewModelOfDailyRateAnalyze()
        {
            // Every getter dereferences mFxData, so an empty record is created up front and the
            // form can be shown before any lookup.
            mModel = new ModelOfDailyRateAnalyzeAccess();
            mFxData = new ModelOfDailyRate();
        }
        #endregion

        #region メソッド

        /// <summary>
        /// データエラーチェックのシミュレート
        /// </summary>
        private void CommonCheck()
        {
            // 以前のエラーをクリア
            ResetError("CurrencyPair");
            // All five fields are reset and then collected again together, so errors left by an
            // earlier edit of another field are replaced by the record's current verdict.
            ResetError("TradingDate");
            ResetError("HighBidOfDay");
            ResetError("LowBidOfDay");
            ResetError("EndBidOfDay");


            #region 以下はデータエラーチェックのシミュレート
            // Null or empty fields are set to an empty string, which turns null into empty and
            // leaves any filled field untouched.
            if (string.IsNullOrEmpty(mFxData.CurrencyPair))
            { mFxData.CurrencyPair = string.Empty; }
            if (string.IsNullOrEmpty(mFxData.TradingDay))
            { mFxData.TradingDay = string.Empty; }
            if (string.IsNullOrEmpty(mFxData.HighBidOfDay))
            { mFxData.HighBidOfDay = string.Empty; }
            if (string.IsNullOrEmpty(mFxData.LowBidOfDay))
            { mFxData.LowBidOfDay = string.Empty; }
            if (string.IsNullOrEmpty(mFxData.EndBidOfDay))
            { mFxData.EndBidOfDay = string.Empty; }

            foreach (string err in mFxData.GetErrors("CurrencyPair"))
            {
                AddError("CurrencyPair", err);
            }

            // The record's TradingDay errors are filed under TradingDate, the name the view binds
            // to.
            foreach (string err in mFxData.GetErrors("TradingDay"))
            {
                AddError("TradingDate", err);
            }

            foreach (string err in mFxData.GetErrors("HighBidOfDay"))
            {
                AddError("HighBidOfDay", err);
            }

            foreach (string err in mFxData.GetErrors("LowBidOfDay"))
            {
                AddError("LowBidOfDay", err);
            }

            foreach (string err in mFxData.GetErrors("EndBidOfDay"))
            {
                AddError("EndBidOfDay", err);
            }
            #endregion

            // エラーを通知
            RaiseErrorsChanged("CurrencyPair");
            // All five fields are announced because all five were reset above.
            RaiseErrorsChanged("TradingDate");
            RaiseErrorsChanged("HighBidOfDay");
            RaiseErrorsChanged("LowBidOfDay");
            RaiseErrorsChanged("EndBidOfDay");
        }

        /// <summary>
        /// プロパティの状態変更通知を行う
        /// </summary>
        private void CommonPropertyChange()
        {
            // 本来のプロパティ
            OnPropertyChanged("HBOP");
            OnPropertyChanged("R2");
            OnPropertyChanged("R1");
            OnPropertyChanged("PointOfVallance");
            OnPropertyChanged("S1");
            OnPropertyChanged("S2");
            OnPropertyChanged("LBOP");

            // 通知プロパティ
            OnPropertyChanged("LowOfR2");
            OnPropertyChanged("MiddleOfR2");
            OnPropertyChanged("HighOfR2");
            OnPropertyChanged("LowOfR1");
            OnPropertyChanged("MiddleOfR1");
            OnPropertyChanged("HighOfR1");
            OnPropertyChanged("LowOfR0");
            OnPropertyChanged("MiddleOfR0");
            OnPropertyChanged("HighOfR0");
            OnPropertyChanged("LowOfS0");
            OnPropertyChanged("MiddleOfS0");
            OnPropertyChanged("HighOfS0");
            OnPropertyChanged("LowOfS1");
            OnPropertyChanged("MiddleOfS1");
            OnPropertyChanged("HighOfS1");
            OnPropertyChanged("LowOfS2");
            OnPropertyChanged("MiddleOfS2");
            OnPropertyChanged("HighOfS2");
        }

        /// <summary>
        /// データをテーブルから取得
        /// </summary>
        /// <returns></returns>
        private bool GetData()
        {
            bool ret = false;

            // The lookup result replaces the current instance, so any edits not yet saved are
            // dropped. With no stored record it holds only the pair and the day.
            mFxData = mModel.GetData(mFxData.CurrencyPair, mFxData.TradingDay);

            // Only a null return counts as failure.
            if (mFxData != null)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// レコードの登録
        /// </summary>
        /// <returns></returns>
        public bool Add()
        {
            // The view model's own errors are checked first, then the record's; either one blocks
            // the insert.
            bool ret = HasErrors;
            if (ret)
            { ret = false; }
            else if (mFxData.HasErrors)
            { ret = false; }
            else
            {
                ret = mModel.Add(mFxData);
                // After a successful insert the form is reset from the access object, and every
                // input and derived value is announced so the view shows the cleared record.
                if (ret)
                {
                    // 入力の初期化
                    mFxData = mModel.Initialize();

                    OnPropertyChanged("CurrencyPair");
                    OnPropertyChanged("TradingDate");
                    OnPropertyChanged("HighBidOfDay");
                    OnPropertyChanged("LowBidOfDay");
                    OnPropertyChanged("EndBidOfDay");

                    CommonPropertyChange();
                }
            }
            return ret;
        }

        /// <summary>
        /// レコードの更新
        /// </summary>
        /// <returns></returns>
        public bool Update()
        {

            // This uses the same gate as Add, but after the update the form keeps its values and
            // nothing is announced.
            bool ret = HasErrors;
            if (ret)
            { ret = false; }
            else if (mFxData.HasErrors)
            { ret = false; }
            else
            {
                ret = mModel.Update(mFxData);
            }
            return ret;
        }

        /// <summary>
        /// データをテーブルから削除
        /// </summary>
        /// <returns></returns>
        public bool Delete()
        {
            // Unlike Add and Update, only this view model's own errors block deletion; the
            // record's errors are not consulted, and only the two keys are sent.
            bool ret = HasErrors;
            if (ret)
            { ret = false; }
            else
            {
                // The keys are read through this view model's getters, which return the record's
                // current values.
                ret = mModel.Delete(CurrencyPair, TradingDate);
                if (ret)
                {
                    // 入力の初期化
                    mFxData = mModel.Initialize();
                    OnPropertyChanged("CurrencyPair");
                    OnPropertyChanged("TradingDate");
                    OnPropertyChanged("HighBidOfDay");
                    OnPropertyChanged("LowBidOfDay");
                    OnPropertyChanged("EndBidOfDay");
                    CommonPropertyChange();
                }
            }
            return ret;
        }

        #endregion
    }
}
