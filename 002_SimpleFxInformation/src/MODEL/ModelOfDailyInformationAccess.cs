/*
 * Loads every stored daily rate record from the XML data file into a bindable list, can narrow
 * that list to one currency pair, and writes the list's changes back. CreateInitialList reads all
 * records through the accessor and turns each into a display model, and SelectedList reloads the
 * same way and keeps only the matching rows. Save and Delete both walk CurrencyRateList and
 * rebuild each row as a record whose name and key serve as lookup keywords. Each runs one accessor
 * transaction that is cancelled at the first failed step, and a row's DeleteFlag decides which of
 * the two acts on it.
 */
using MyClassLibrary.XML;
using MyClassLibrary.OBJECTMODEL;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using SimpleFxInformation.Properties;

namespace SimpleFxInformation.MODEL
{
    internal class ModelOfDailyInformationAccess : ModelOfBase
    {
        /// <summary>
        /// Opened in the constructor on the resource folder under the application's base directory;
        /// Save and Delete start, end or cancel their transactions on this one instance.
        /// </summary>
        private XmlMasterAccess mXml;

        #region プロパティ定義
        /// <summary>
        /// Twelve choices: an empty entry first so that no pair can be picked, then eleven pairs in
        /// fixed order.
        /// </summary>
        public List<string> CurrencyPairList { get; set; }
        /// <summary>
        /// Null until CreateInitialList or SelectedList runs, and ExistError, Save and Delete
        /// enumerate it, so a loader must be called first. Loading assigns a new collection rather
        /// than clearing this one, so anything still holding the old instance keeps the old rows.
        /// </summary>
        public ObservableCollection<ModelOfDailyInformation> CurrencyRateList { get; set; }
        #endregion

        #region コンストラクタ
        public ModelOfDailyInformationAccess()
        {
            // XMLファイルアクセス準備
            this.mXml = new XmlMasterAccess(AppDomain.CurrentDomain.BaseDirectory + Resources.FOLDER_NAME, Resources.FILE_NAME);

            // 為替ペアリスト
            this.CurrencyPairList = new List<string>() { string.Empty };  // 空白指定対応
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
        /// 初期リスト設定
        /// -> XMLからデータを取得して一覧作成
        /// </summary>
        public bool CreateInitialList()
        {
            // XMLから為替データを取得してModelに変換してリスト作成
            // Both lists are filled by GetAll through ref; only selectlist is read here.
            List<List<string>> lstkeywords = new List<List<string>>();
            List<DataContainer> selectlist = new List<DataContainer>();

            // SelectでXMLファイルから抽出
            // GetAll answers false only when the file holds no record, which gives an empty list; a
            // real failure throws.
            this.mXml.GetAll(ref lstkeywords, ref selectlist);
            // 画面表示用データ
            this.CurrencyRateList = new ObservableCollection<ModelOfDailyInformation>();

            // XML->Modelに変換して画面表示用データに設定リストに追加
            foreach (DataContainer rowdata in selectlist)
            {
                ModelOfDailyInformation model = EditDailyInformation(rowdata);
                if (model == null)
                {
                    // なにかエラーなので中断
                    break;
                }

                this.CurrencyRateList.Add(model);
            }
            // True whenever the method returns, even with no record loaded; SelectedList detects
            // an empty outcome from the row count instead.
            return true;
        }

        /// <summary>
        /// 為替データ選択
        /// </summary>
        public bool SelectedList(string currencypair)
        {
            // 引数チェック
            if (string.IsNullOrEmpty(currencypair))
            {
                // ありえない
                throw new Exception(Resources.MSG_ERR_ARGUMENT);
            }

            bool isSucccess = false;
            ObservableCollection<ModelOfDailyInformation> returnlist = new ObservableCollection<ModelOfDailyInformation>();

            // リスト作成
            isSucccess = this.CreateInitialList();
            // The list is reloaded from the file each time, so row edits not yet saved are dropped
            // before filtering.
            if(isSucccess)
            {
                // 選択された為替データがあれば返却対象リストへ登録
                foreach (ModelOfDailyInformation row in this.CurrencyRateList)
                {
                    // Ordinal string equality, so the argument must match the stored pair text
                    // exactly as it appears in CurrencyPairList.
                    if (row.CurrencyPair == currencypair)
                    {
                        returnlist.Add(row);
                    }
                }

                // 返却対象リストを設定
                this.CurrencyRateList = returnlist;

                // 返却対象リストにデータがなければFalse設定
                if(returnlist.Count == 0)
                {
                    // CurrencyRateList has already been replaced by the empty result, so a false
                    // return leaves no rows rather than the full list.
                    isSucccess = false;
                }
            }

            return isSucccess;
        }

        /// <summary>
        /// XMLデータ→Modelデータ
        /// </summary>
        private ModelOfDailyInformation EditDailyInformation(DataContainer datacontainer)
        {
            // Inverse of EditSaveData: the pair is the record name with its prefix removed, and
            // the day is the key with its prefix removed and then every remaining X turned into a
            // slash, so yyyyXMMXdd becomes yyyy/MM/dd. Replace strips the prefix wherever it
            // occurs, not only at the start.
            ModelOfDailyInformation model = null;
            using (model = new ModelOfDailyInformation())
            {
                model.CurrencyPair = datacontainer.DataName.Replace(Resources.XML_CURRENCY_PAIR, string.Empty);
                model.TradingDay = datacontainer.OwnKey.Replace(Resources.XML_FXDATA_KEY, string.Empty).Replace("X", "/");

                // Prices are read only when the value's type is exactly List<string[]> (a derived
                // type fails) and it holds three entries; otherwise they stay unset. Only element
                // 1 of each tag/value entry is read, so the high, low, close order written by
                // EditSaveData is what places each value.
                if(datacontainer.DataValue.GetType() == typeof(List<string[]>))
                {
                    List<string[]> keyvaluelst = (List<string[]>)datacontainer.DataValue;
                    if(keyvaluelst.Count() == 3)  // 必須件数3件
                    {
                        // 高値取得
                        // Each setter validates and, once all fields are valid, runs the pivot
                        // analysis, so loading a row also computes its levels.
                        model.HighBidOfDay  = keyvaluelst[0][1];
                        // 安値取得
                        model.LowBidOfDay   = keyvaluelst[1][1];
                        // 終値取得
                        model.EndBidOfDay   = keyvaluelst[2][1];
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// 保存データ取得（XM格納用）
        /// Modelデータ→XMLデータ
        /// </summary>
        private DataContainer EditSaveData(ModelOfDailyInformation data)
        {
            // The name and key built here are used by Save and Delete as lookup keywords, name
            // first, so they must stay in step with what EditDailyInformation strips off.
            DataContainer saveData = null;
            using (saveData = new DataContainer())
            {
                saveData.OwnKey = Resources.XML_FXDATA_KEY + data.TradingDay.Replace("/", "X");
                saveData.DataName = Resources.XML_CURRENCY_PAIR + data.CurrencyPair;
                List<string[]> valuelist = new List<string[]>();
                saveData.DataValue = valuelist;
                valuelist.Add(new string[] { Resources.XML_HIGH_BID, data.HighBidOfDay });
                valuelist.Add(new string[] { Resources.XML_LOW_BID,  data.LowBidOfDay });
                valuelist.Add(new string[] { Resources.XML_END_BID,  data.EndBidOfDay });
            }

            return saveData;
        }

        /// <summary>
        /// Stops at the first row with an error; an empty list gives false.
        /// </summary>
        public bool ExistError()
        {
            bool ret = false;
            foreach (ModelOfDailyInformation data in this.CurrencyRateList)
            {
                if (data.HasErrors)
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// 保存
        /// 追加・修正扱いの場合はXML削除後 新規追加という処理になっている
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            // 追加・修正をデータ選択一覧分繰返し
            // XMLはデータ形式の関係で修正出来ないので、削除してから新規追加
            bool result = this.mXml.TransactionStart();

            // If TransactionStart fails, result stays false, so both passes and TransactionEnd are
            // skipped and nothing is cancelled.
            if (result)
            {
                // Two passes over the rows without DeleteFlag: the first removes each stored
                // record and the second writes each row back. For two such rows the accessor sees
                // delete, delete, add, add and then TransactionEnd; flagged rows are left to
                // Delete.
                foreach (ModelOfDailyInformation data in this.CurrencyRateList)
                {
                    if (!data.DeleteFlag)
                    {
                        DataContainer savedata = EditSaveData(data);
                        string[] keywords = { savedata.DataName, savedata.OwnKey };
                        result = this.mXml.Delete(keywords.ToList(), true);
                        // 失敗したらロールバック
                        if (!result)
                        {
                            this.mXml.TransactionCancel();
                            // Result is now false, so the add pass and TransactionEnd below are
                            // skipped.
                            break;
                        }
                    }
                }
            }

            if (result)
            {
                foreach (ModelOfDailyInformation data in this.CurrencyRateList)
                {
                    if (!data.DeleteFlag)
                    {
                        DataContainer savedata = EditSaveData(data);
                        string[] keywords = { savedata.DataName, savedata.OwnKey };
                        result = this.mXml.Add(keywords.ToList(), savedata, true);
                        // 失敗したらロールバック
                        if (!result)
                        {
                            this.mXml.TransactionCancel();
                            break;
                        }
                    }
                }
            }

            // セーブポイント解除
            if (result)
            {
                result = this.mXml.TransactionEnd();
            }

            return result;
        }

        /// <summary>
        /// 削除
        /// </summary>
        /// <returns></returns>
        public bool Delete()
        {
            bool result = this.mXml.TransactionStart();
            // Rows are collected here and removed after the loop, since removing from
            // CurrencyRateList while foreach enumerates it would throw.
            ObservableCollection<ModelOfDailyInformation> delResult = new ObservableCollection<ModelOfDailyInformation>();

            if (result)
            {
                // 各データ選択分繰返し
                foreach (ModelOfDailyInformation data in this.CurrencyRateList)
                {
                    if (data.DeleteFlag)
                    {
                        // 画面表示用データから削除したもの
                        delResult.Add(data);

                        // XMLから削除
                        DataContainer savedata = EditSaveData(data);
                        string[] keywords = { savedata.DataName, savedata.OwnKey };
                        result = this.mXml.Delete(keywords.ToList(), true);
                        // 失敗したらロールバック
                        if (!result)
                        {
                            this.mXml.TransactionCancel();
                            // The screen list is left unchanged on this path, because rows are
                            // removed from it only further down.
                            break;
                        }
                    }
                }
            }

            if (result)
            {
                result = this.mXml.TransactionEnd();
                // Rows leave the screen list only after TransactionEnd succeeds, so a failed end
                // keeps them visible.
                if(result)
                {
                    // 画面表示用データから削除
                    foreach(ModelOfDailyInformation row in delResult)
                    {
                        this.CurrencyRateList.Remove(row);
                    }
                }
            }

            return result;
        }
        #endregion
    }
}
