/*
 * Holds one day's high, low and closing price for a currency pair and trading day, checks each
 * input as it is set, and derives pivot support and resistance levels from the three prices. Each
 * setter stores the text, clears that field's errors, and records a missing or malformed value; a
 * good value calls CommonInputCheck instead. CommonInputCheck drops earlier range errors and runs
 * the setter of every field still empty so that it is flagged as missing. Once no error is left it
 * calls Analyze, which checks the prices against each other and fills the level properties as
 * three-decimal strings. Errors and change notifications go through ModelOfBase.
 */
using System;
using System.Globalization;
using System.Linq;

namespace SimpleFxInformation.MODEL
{
    internal class ModelOfDailyRate : ModelOfBase
    {
        /// <summary>
        /// Raw texts as last set; CommonInputCheck tests these fields, not the properties, to find
        /// empty inputs.
        /// </summary>
        private string mCurrencyPair = string.Empty;
        private string mTradingDay = string.Empty;
        private string mHighBidOfDay = string.Empty;
        private string mLowBidOfDay = string.Empty;
        private string mEndBidOfDay  = string.Empty;

        /// <summary>
        /// Filled by Analyze as text rounded to three decimals and empty until its first successful
        /// run. For a non-zero range each band's Low is below its Middle and its Middle below its
        /// High, on both the R and S sides; with high equal to low every band level equals the
        /// pivot.
        /// </summary>
        public string LowOfR0 { get; set; } = string.Empty;
        public string MiddleOfR0 { get; set; } = string.Empty;
        public string HighOfR0 { get; set; } = string.Empty;

        public string LowOfR1 { get; set; } = string.Empty;
        public string MiddleOfR1 { get; set; } = string.Empty;
        public string HighOfR1 { get; set; } = string.Empty;
        public string LowOfR2 { get; set; } = string.Empty;
        public string MiddleOfR2 { get; set; } = string.Empty;
        public string HighOfR2 { get; set; } = string.Empty;

        /// <summary>
        /// The pivot, the mean of high, low and close.
        /// </summary>
        public string PointOfVallance { get; set; } = string.Empty;

        public string LowOfS0 { get; set; } = string.Empty;
        public string MiddleOfS0 { get; set; } = string.Empty;
        public string HighOfS0 { get; set; } = string.Empty;

        public string LowOfS1 { get; set; } = string.Empty;
        public string MiddleOfS1 { get; set; } = string.Empty;
        public string HighOfS1 { get; set; } = string.Empty;
        public string LowOfS2 { get; set; } = string.Empty;
        public string MiddleOfS2 { get; set; } = string.Empty;
        public string HighOfS2 { get; set; } = string.Empty;

        public string HBOP { get; set; } = string.Empty;  // High Boader of day
        /// <summary>
        /// R1 = 2P − low and S1 = 2P − high, so R1 − S1 always equals the day's range. R2 and S2
        /// sit one range above and below P, and HBOP and LBOP one range beyond R1 and S1.
        /// </summary>
        public string R2 { get; set; } = string.Empty;
        public string R1 { get; set; } = string.Empty;
        public string S1 { get; set; } = string.Empty;
        public string S2 { get; set; } = string.Empty;
        public string LBOP { get; set; } = string.Empty;  // Low Boarder of Day

        #region プロパティ定義
        /// <summary>
        /// Any non-empty text is accepted here; it is not compared with a list of pairs.
        /// </summary>
        public string CurrencyPair
        {
            get => mCurrencyPair;
            set
            {
                mCurrencyPair = value;
                this.ResetError(nameof(this.CurrencyPair));
                // An empty value only records the missing-input error and does not call
                // CommonInputCheck, which keeps CommonInputCheck's reassignment of empty fields
                // from recursing.
                if (string.IsNullOrEmpty(value))
                {
                    this.AddError(nameof(this.CurrencyPair), Properties.Resources.MSG_ERR_NOINPUT);
                }
                else
                {
                    CommonInputCheck();
                }
                this.RaiseErrorsChanged(nameof(this.CurrencyPair));
                OnPropertyChanged(nameof(this.CurrencyPair));
            }
        }

        public string TradingDay
        {
            get => mTradingDay;
            set
            {
                mTradingDay = value;
                this.ResetError(nameof(this.TradingDay));
                if (string.IsNullOrEmpty(value))
                {
                    this.AddError(nameof(this.TradingDay), Properties.Resources.MSG_ERR_NOINPUT);
                }
                else if (value.Length != 10)
                {
                    // Anything other than ten characters is rejected before parsing, so a
                    // single-digit month or day (yyyy/M/dd) fails here.
                    this.AddError(nameof(this.TradingDay), Properties.Resources.MSG_ERR_NOT_DATE);
                }
                else
                {
                    // YYYY/MM/DD形式と整合性チェック
                    DateTime wkDateTime = new DateTime();
                    // Ten-character text must parse exactly as four-digit year, two-digit month
                    // and two-digit day under the invariant culture, so a well-formed but
                    // impossible day such as 31 in a 30-day month fails too.
                    bool wkresult = DateTime.TryParseExact(value, "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out wkDateTime);
                    if (!wkresult)
                    {
                        this.AddError(nameof(this.TradingDay), Properties.Resources.MSG_ERR_NOT_DATE);
                    }
                    else
                    {
                        CommonInputCheck();
                    }
                }
                this.RaiseErrorsChanged(nameof(this.TradingDay));
                OnPropertyChanged(nameof(this.TradingDay));
            }
        }

        public string HighBidOfDay
        {
            get => string.Format("{0:F3}",mHighBidOfDay);
            set
            {
                // The text is stored before validation, so an invalid entry is kept and shown
                // while its error is set.
                mHighBidOfDay = value;
                this.ResetError(nameof(this.HighBidOfDay));
                if (string.IsNullOrEmpty(value))
                {
                    this.AddError(nameof(this.HighBidOfDay), Properties.Resources.MSG_ERR_NOINPUT);
                }
                else
                {
                    decimal wkdecimal = new decimal();
                    // The high is tested with decimal.TryParse under the current culture, while
                    // the low and close use double.TryParse; Analyze later parses all three with
                    // double.Parse.
                    bool wkresult = decimal.TryParse(value, out wkdecimal);
                    if (!wkresult)
                    {
                        this.AddError(nameof(this.HighBidOfDay), Properties.Resources.MSG_ERR_NOT_NUMERIC);
                    }
                    else
                    {
                        // 値を戻す
                        this.mHighBidOfDay = value;
                        CommonInputCheck();
                    }
                }
                this.RaiseErrorsChanged(nameof(this.HighBidOfDay));
                OnPropertyChanged(nameof(this.HighBidOfDay));
            }
        }
        public string LowBidOfDay
        {
            get => string.Format("{0:F3}", mLowBidOfDay);
            set
            {
                mLowBidOfDay = value;
                this.ResetError(nameof(this.LowBidOfDay));
                if (string.IsNullOrEmpty(value))
                {
                    this.AddError(nameof(this.LowBidOfDay), Properties.Resources.MSG_ERR_NOINPUT);
                }
                else
                {
                    double wkdouble = 0;
                    // Any text double.TryParse accepts passes, negative values included; ordering
                    // against the other prices is left to Analyze.
                    bool wkresult = double.TryParse(value, out wkdouble);
                    if (!wkresult)
                    {
                        this.AddError(nameof(this.LowBidOfDay), Properties.Resources.MSG_ERR_NOT_NUMERIC);
                    }
                    else
                    {
                        // 値を戻す
                        this.mLowBidOfDay = value;
                        CommonInputCheck();
                    }
                }
                this.RaiseErrorsChanged(nameof(this.LowBidOfDay));
                OnPropertyChanged(nameof(this.LowBidOfDay));
            }
        }
        public string EndBidOfDay
        {
            get => string.Format("{0:F3}", mEndBidOfDay);
            set
            {
                mEndBidOfDay = value;
                this.ResetError(nameof(this.EndBidOfDay));
                if (string.IsNullOrEmpty(value))
                {
                    this.AddError(nameof(this.EndBidOfDay), Properties.Resources.MSG_ERR_NOINPUT);
                }
                else
                {
                    double wkdouble = 0;
                    bool wkresult = double.TryParse(value, out wkdouble);
                    if (!wkresult)
                    {
                        this.AddError(nameof(this.EndBidOfDay), Properties.Resources.MSG_ERR_NOT_NUMERIC);
                    }
                    else
                    {
                        // 値を戻す
                        this.mEndBidOfDay = value;
                        CommonInputCheck();
                    }
                }
                this.RaiseErrorsChanged(nameof(this.EndBidOfDay));
                OnPropertyChanged(nameof(this.EndBidOfDay));
            }
        }
        #endregion
        #region コンストラクタ
        /// <summary>
        /// All fields start empty and no error is recorded; errors appear only once a setter runs.
        /// </summary>
        public ModelOfDailyRate()
        {
            
        }
        #endregion

        #region メソッド定義
        /// <summary>
        /// CommonInputCheck
        /// </summary>
        public void CommonInputCheck()
        {
            // エラー情報を一旦クリア
            // Only the errors that Analyze put on the prices are cleared, to be worked out again
            // below; a field keeps its own input error until that field is set right. Empty fields
            // are then reassigned so that their setters add the "no input" error.
            foreach (string wName in new[] { nameof(this.HighBidOfDay), nameof(this.LowBidOfDay), nameof(this.EndBidOfDay) })
            {
                if (this.GetErrorsG(wName).Contains(Properties.Resources.MSG_ERR_INCORRECT_DATA))
                {
                    this.ResetError(wName);
                }
            }

            // 未マスク時の設定忘れ対策（明示的な不備に対して実施）
            if (string.IsNullOrEmpty(this.mCurrencyPair))
            {
                // These reassignments go through each setter's empty branch, which adds the error
                // without calling back here. Trace for a new model: setting the pair marks the day
                // and all three prices missing, setting the day re-marks the prices, and only
                // after the close is set does a call find no error and run Analyze.
                CurrencyPair = string.Empty;
            }
            if (string.IsNullOrEmpty(this.mTradingDay))
            {
                TradingDay = string.Empty;
            }
            if (string.IsNullOrEmpty(this.mHighBidOfDay))
            {
                HighBidOfDay = string.Empty;
            }
            if (string.IsNullOrEmpty(this.mLowBidOfDay))
            {
                LowBidOfDay = string.Empty;
            }
            if (string.IsNullOrEmpty(this.mEndBidOfDay))
            {
                EndBidOfDay = string.Empty;
            }

            // The analysis runs only once every field is valid.
            if (!HasErrors)
            {
                // 解析実施
                if (Analyze())
                {
                    // Analyze sets the 25 level properties without notifications, so change events
                    // for all of them are raised here, and only after a successful run.
                    this.OnPropertyChanged(nameof(this.LowOfR0));
                    this.OnPropertyChanged(nameof(this.MiddleOfR0));
                    this.OnPropertyChanged(nameof(this.HighOfR0));

                    this.OnPropertyChanged(nameof(this.LowOfR1));
                    this.OnPropertyChanged(nameof(this.MiddleOfR1));
                    this.OnPropertyChanged(nameof(this.HighOfR1));

                    this.OnPropertyChanged(nameof(this.LowOfR2));
                    this.OnPropertyChanged(nameof(this.MiddleOfR2));
                    this.OnPropertyChanged(nameof(this.HighOfR2));

                    this.OnPropertyChanged(nameof(this.LowOfS0));
                    this.OnPropertyChanged(nameof(this.MiddleOfS0));
                    this.OnPropertyChanged(nameof(this.HighOfS0));

                    this.OnPropertyChanged(nameof(this.LowOfS1));
                    this.OnPropertyChanged(nameof(this.MiddleOfS1));
                    this.OnPropertyChanged(nameof(this.HighOfS1));
                    this.OnPropertyChanged(nameof(this.LowOfS2));
                    this.OnPropertyChanged(nameof(this.MiddleOfS2));
                    this.OnPropertyChanged(nameof(this.HighOfS2));

                    this.OnPropertyChanged(nameof(this.LBOP));
                    this.OnPropertyChanged(nameof(this.R2));
                    this.OnPropertyChanged(nameof(this.R1));
                    this.OnPropertyChanged(nameof(this.PointOfVallance));
                    this.OnPropertyChanged(nameof(this.S1));
                    this.OnPropertyChanged(nameof(this.S2));
                    this.OnPropertyChanged(nameof(this.HBOP));
                }
            }
        }

        /// <summary>
        /// Returns false without touching errors while a price is empty. If an ordering check
        /// fails, it adds the range error to the two fields involved and returns false; the checks
        /// stop at the first failure, so high below low is reported even if the close is also out
        /// of range. A failed check leaves the levels from the last successful run in place.
        /// </summary>
        public bool Analyze()
        {
            bool ret = false;
            if (string.IsNullOrEmpty(this.LowBidOfDay)) { return ret; }
            if (string.IsNullOrEmpty(this.HighBidOfDay)) { return ret; }
            if (string.IsNullOrEmpty(this.EndBidOfDay)) { return ret; }

            ret = true;
            double low = double.Parse(this.LowBidOfDay);
            double high = double.Parse(this.HighBidOfDay);
            double end = double.Parse(this.EndBidOfDay);

            // データ検査
            if (high < low)
            {
                this.AddError(nameof(this.HighBidOfDay), Properties.Resources.MSG_ERR_INCORRECT_DATA);
                this.AddError(nameof(this.LowBidOfDay), Properties.Resources.MSG_ERR_INCORRECT_DATA);
                this.OnPropertyChanged(nameof(this.HighBidOfDay));
                this.OnPropertyChanged(nameof(this.LowBidOfDay));
                return false;
            }
            // For example, high 110 with close 111 puts the range error on both the high and the
            // close.
            if (end > high)
            {
                this.AddError(nameof(this.HighBidOfDay), Properties.Resources.MSG_ERR_INCORRECT_DATA);
                this.AddError(nameof(this.EndBidOfDay), Properties.Resources.MSG_ERR_INCORRECT_DATA);
                this.OnPropertyChanged(nameof(this.HighBidOfDay));
                this.OnPropertyChanged(nameof(this.EndBidOfDay));
                return false;
            }
            if (end < low)
            {
                this.AddError(nameof(this.LowBidOfDay), Properties.Resources.MSG_ERR_INCORRECT_DATA);
                this.AddError(nameof(this.EndBidOfDay), Properties.Resources.MSG_ERR_INCORRECT_DATA);
                this.OnPropertyChanged(nameof(this.LowBidOfDay));
                this.OnPropertyChanged(nameof(this.EndBidOfDay));
                return false;
            }

            // ピボット値算出（中心値）：（高値 + 安値 + 終値）/ 3
            double wkPivot = ((high + low + end) / 3);

            // 上位レベル算出
            double NdR0up = (wkPivot + ((high - low) * 0.236));
            // Example used below: high 110, low 100 and close 106 give pivot 316 / 3 = 105.333 and
            // range 10. Each band is the pivot shifted by two fractions of the range, plus their
            // midpoint: R0 runs 107.693 to 109.153 with middle 108.423, R1 110.333 to 111.513, and
            // R2 115.333 to 119.153. The S bands mirror these below the pivot, with S0 at 101.513
            // to 102.973.
            double NdR0dn = (wkPivot + ((high - low) * 0.382));
            double NdR0md = (NdR0dn + NdR0up) / 2;

            double NdR1up = (wkPivot + ((high - low) * 0.5));
            double NdR1dn = (wkPivot + ((high - low) * 0.618));
            double NdR1md = (NdR1dn + NdR1up) / 2;

            double NdR2up = (wkPivot + ((high - low) * 1.0));
            double NdR2dn = (wkPivot + ((high - low) * 1.382));
            double NdR2md = (NdR2dn + NdR2up) / 2;

            double NdS0up = (wkPivot - ((high - low) * 0.382));
            double NdS0dn = (wkPivot - ((high - low) * 0.236));
            double NdS0md = (NdS0dn + NdS0up) / 2;

            double NdS1up = (wkPivot - ((high - low) * 0.618));
            double NdS1dn = (wkPivot - ((high - low) * 0.5));
            double NdS1md = (NdS1dn + NdS1up) / 2;

            double NdS2up = (wkPivot - ((high - low) * 1.382));
            double NdS2dn = (wkPivot - ((high - low) * 1.0));
            double NdS2md = (NdS2dn + NdS2up) / 2;

            // The up value always goes to Low and the dn value to High. On the R side up is nearer
            // the pivot and on the S side it is farther, so in both cases Low holds the smaller
            // price.
            this.HighOfR0 = NdR0dn.ToString("F3");
            this.PointOfVallance = wkPivot.ToString("F3");
            this.LowOfR0 = NdR0up.ToString("F3");
            this.MiddleOfR0 = NdR0md.ToString("F3");

            this.HighOfR1 = NdR1dn.ToString("F3");
            this.LowOfR1 = NdR1up.ToString("F3");
            this.MiddleOfR1 = NdR1md.ToString("F3");
            this.HighOfR2 = NdR2dn.ToString("F3");
            this.LowOfR2 = NdR2up.ToString("F3");
            this.MiddleOfR2 = NdR2md.ToString("F3");

            this.HighOfS0 = NdS0dn.ToString("F3");
            this.LowOfS0 = NdS0up.ToString("F3");
            this.MiddleOfS0 = NdS0md.ToString("F3");

            this.HighOfS1 = NdS1dn.ToString("F3");
            this.LowOfS1 = NdS1up.ToString("F3");
            this.MiddleOfS1 = NdS1md.ToString("F3");
            this.HighOfS2 = NdS2dn.ToString("F3");
            this.LowOfS2 = NdS2up.ToString("F3");
            this.MiddleOfS2 = NdS2md.ToString("F3");

            // R1・S1算出：ピボット値 × 2 - 安値／高値
            // With the example: R1 = 210.667 − 100 = 110.667 and S1 = 210.667 − 110 = 100.667.
            double NdR1 = (wkPivot * 2 - low);
            double NdS1 = (wkPivot * 2 - high);

            // R2・S2算出
            double NdR2 = (wkPivot - NdS1 + NdR1);
            // R2 = P − S1 + R1 reduces to P + range and S2 = P − (R1 − S1) to P − range; in the
            // example R2 = 115.333 and S2 = 95.333, the same as the R2 band's low and the S2
            // band's high.
            double NdS2 = (wkPivot - (NdR1 - NdS1));

            // ブレイクアウト（HBOP:High Boader of day Price　LBOP:Low Boarder of Day Price
            double NdHBOP = (NdR1 + (high - low));
            // In the example HBOP = 110.667 + 10 = 120.667 and LBOP = 100.667 − 10 = 90.667.
            double NdLBOP = (NdS1 - (high - low));

            this.HBOP = NdHBOP.ToString("F3");
            this.R2 = NdR2.ToString("F3");
            this.R1 = NdR1.ToString("F3");
            this.S1 = NdS1.ToString("F3");
            this.S2 = NdS2.ToString("F3");
            this.LBOP = NdLBOP.ToString("F3");

            // Always true here, since every failure path has already returned.
            return ret;
        }
        #endregion
    }
}
