/*
 * Reads, adds, updates and deletes single daily rate records in the XML data file, addressed by
 * currency pair and trading day. GetData builds a ModelOfDailyRate from the stored record, or a
 * model holding only pair and day when none matches. CreateSaveData turns a model back into a
 * record. Add, Update and Delete each wrap one accessor call in its own transaction, ending it on
 * success and cancelling it on failure. Records are looked up by two keywords: the prefixed pair
 * first, then the prefixed day with its slashes written as X.
 */
using MyClassLibrary.XML;
using MyClassLibrary.OBJECTMODEL;
using System;
using System.Collections.Generic;
using System.Linq;

using SimpleFxInformation.Properties;

namespace SimpleFxInformation.MODEL
{
    internal class ModelOfDailyRateAnalyzeAccess : ModelOfBase
    {
        /// <summary>
        /// Opened on the same folder and file resources as ModelOfDailyInformationAccess, so both
        /// classes work on the same records.
        /// </summary>
        private XmlMasterAccess mXml;

        #region プロパティ定義
        /// <summary>
        /// Same twelve choices as the daily list: an empty entry for no selection, then eleven
        /// pairs.
        /// </summary>
        public List<string> CurrencyPairList { get; set; }
        #endregion

        #region コンストラクタ
        public ModelOfDailyRateAnalyzeAccess()
        {
            // XMLファイルアクセス準備
            this.mXml = new XmlMasterAccess(AppDomain.CurrentDomain.BaseDirectory + Resources.FOLDER_NAME, Resources.FILE_NAME);

            // 為替ペアリスト
            this.CurrencyPairList = new List<string>();
            this.CurrencyPairList.Add(string.Empty);  // 空白指定対応
            this.CurrencyPairList.Add(Resources.USDJPY);
            this.CurrencyPairList.Add(Resources.EURJPY);
            this.CurrencyPairList.Add(Resources.GBPJPY);
            this.CurrencyPairList.Add(Resources.AUDJPY);
            this.CurrencyPairList.Add(Resources.NZDJPY);
            this.CurrencyPairList.Add(Resources.CADJPY);
            this.CurrencyPairList.Add(Resources.EURUSD);
            this.CurrencyPairList.Add(Resources.GBPUSD);
            this.CurrencyPairList.Add(Resources.AUDUSD);
            this.CurrencyPairList.Add(Resources.NZDUSD);
            this.CurrencyPairList.Add(Resources.CADUSD);
        }
        #endregion

        #region メソッド定義
        /// <summary>
        /// Throws for an empty pair or day, or for a day without exactly two slashes; otherwise
        /// returns the stored record's model, or a new-entry model when none matches.
        /// </summary>
        public ModelOfDailyRate GetData(string currencypair, string tradingday)
        {
            // 引数チェック
            if (string.IsNullOrEmpty(currencypair))
            {
                throw new Exception(Resources.MSG_ERR_ARGUMENT);
            }
            if (string.IsNullOrEmpty(tradingday))
            {
                throw new Exception(Resources.MSG_ERR_ARGUMENT);
            }
            // The slash count is the length lost when slashes are removed, so yyyy/MM/dd gives 10
            // − 8 = 2. Only the count is checked here; the full date check runs in the model's
            // TradingDay setter.
            if(tradingday.Length - tradingday.Replace("/", string.Empty).Length != 2)
            {
                throw new Exception(Resources.MSG_ERR_ARGUMENT);
            }

            ModelOfDailyRate data = null;
            using (data = new ModelOfDailyRate())
            {
                DataContainer fxdata;

                string[] searchkeywords =
                {
                    Resources.XML_CURRENCY_PAIR + currencypair,
                    Resources.XML_FXDATA_KEY + tradingday.Replace("/", "X")
                };
                fxdata = this.mXml.Get(searchkeywords.ToList());

                // The result is used only when both its key and name equal the ones searched for,
                // so a null or non-matching record falls through to the new-entry branch.
                if (fxdata != null && fxdata.OwnKey == (Resources.XML_FXDATA_KEY + tradingday.Replace("/", "X")) && fxdata.DataName == (Resources.XML_CURRENCY_PAIR + currencypair))
                {
                    // 為替ペア
                    data.CurrencyPair = fxdata.DataName.Replace(Resources.XML_CURRENCY_PAIR, string.Empty);
                    // 取引日
                    data.TradingDay = fxdata.OwnKey.Replace(Resources.XML_FXDATA_KEY, string.Empty).Replace("X", "/");

                    // Prices are filled in the high, low, close order that CreateSaveData writes;
                    // a value of another type or another entry count leaves them empty and without
                    // levels.
                    if (fxdata.DataValue.GetType() == typeof(List<string[]>))
                    {
                        List<string[]> keyvaluelst = (List<string[]>)fxdata.DataValue;
                        if (keyvaluelst.Count() == 3)  // 必須件数3件
                        {
                            // 高値取得
                            data.HighBidOfDay  = keyvaluelst[0][1];
                            // 安値取得
                            data.LowBidOfDay   = keyvaluelst[1][1];
                            // 終値取得
                            data.EndBidOfDay   = keyvaluelst[2][1];
                        }
                    }
                }
                else
                {
                    // 新規追加用に設定
                    data.CurrencyPair = currencypair;
                    // Setting the pair first runs CommonInputCheck, so the model comes back with
                    // missing-input errors on the empty prices and no levels until all three are
                    // entered.
                    data.TradingDay = tradingday;
                }
            }

            return data;
        }

        /// <summary>
        /// Throws for a null model or an empty pair, before any transaction starts; the day is not
        /// checked here. The layout matches what GetData reads: key prefix plus the day with X for
        /// slashes, name prefix plus the pair, then high, low and close as tag/value entries.
        /// </summary>
        private DataContainer CreateSaveData(ModelOfDailyRate fxdata)
        {
            if (fxdata == null)
            {
                throw new Exception(Resources.MSG_ERR_ARGUMENT);
            }
            if (string.IsNullOrEmpty(fxdata.CurrencyPair))
            {
                throw new Exception(Resources.MSG_ERR_ARGUMENT);
            }

            DataContainer saveData = null;
            using (saveData = new DataContainer())
            {
                saveData.OwnKey = Resources.XML_FXDATA_KEY + fxdata.TradingDay.Replace("/", "X");
                saveData.DataName = Resources.XML_CURRENCY_PAIR + fxdata.CurrencyPair;
                List<string[]> valuelist = new List<string[]>();
                saveData.DataValue = valuelist;
                valuelist.Add(new string[] {Resources.XML_HIGH_BID, fxdata.HighBidOfDay });
                valuelist.Add(new string[] {Resources.XML_LOW_BID,  fxdata.LowBidOfDay });
                valuelist.Add(new string[] {Resources.XML_END_BID,  fxdata.EndBidOfDay });
            }

            return saveData;
        }
        
        /// <summary>
        /// The keywords are the record's name, then its key, the order GetData searches with. If
        /// TransactionStart fails the result is false and no cancel is issued.
        /// </summary>
        public bool Add(ModelOfDailyRate fxdata)
        {
            DataContainer savedata = CreateSaveData(fxdata);

            bool result = false;
            if (this.mXml.TransactionStart())
            {
                string[] keywords = { savedata.DataName, savedata.OwnKey };
                if (this.mXml.Add(keywords.ToList(), savedata, true))
                {
                    result = this.mXml.TransactionEnd();
                }
                else
                {
                    this.mXml.TransactionCancel();
                }
            }

            return result;
        }

        /// <summary>
        /// Same flow as Add but through the accessor's Update; false means the start, the update or
        /// the end failed, and only a failed update cancels.
        /// </summary>
        public bool Update(ModelOfDailyRate fxdata)
        {
            DataContainer savedata = CreateSaveData(fxdata);

            bool result = false;
            if (this.mXml.TransactionStart())
            {
                string[] keywords = { savedata.DataName, savedata.OwnKey };
                if (this.mXml.Update(keywords.ToList(), savedata, true))
                {
                    result = this.mXml.TransactionEnd();
                }
                else
                {
                    this.mXml.TransactionCancel();
                }
            }

            return result;
        }

        /// <summary>
        /// Checks its arguments as GetData does and builds the keywords the same way, so it targets
        /// the record GetData would load for that pair and day.
        /// </summary>
        public bool Delete(string currencypair, string tradingday)
        {
            if (string.IsNullOrEmpty(currencypair))
            {
                throw new Exception(Resources.MSG_ERR_ARGUMENT);
            }
            if (string.IsNullOrEmpty(tradingday))
            {
                throw new Exception(Resources.MSG_ERR_ARGUMENT);
            }
            if (tradingday.Length - tradingday.Replace("/", string.Empty).Length != 2)
            {
                throw new Exception(Resources.MSG_ERR_ARGUMENT);
            }

            bool result = false;
            if (this.mXml.TransactionStart())
            {
                string[] keywords = { Resources.XML_CURRENCY_PAIR + currencypair, Resources.XML_FXDATA_KEY + tradingday.Replace("/", "X") };
                if (this.mXml.Delete(keywords.ToList(), true))
                {
                    result = this.mXml.TransactionEnd();
                }
                else
                {
                    this.mXml.TransactionCancel();
                }
            }

            return result;
        }

        /// <summary>
        /// A blank model with no errors recorded, for a new entry before any field is set.
        /// </summary>
        public ModelOfDailyRate Initialize()
        {
            return new ModelOfDailyRate();
        }
        #endregion
    }
}
