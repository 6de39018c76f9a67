/*
 * Keeps a tree of key paths and records in one XML file, loading it into memory and writing it
 * back after each change. A record is an element whose children are all leaves: the first child
 * holds the record's own key and caption, and the rest are name/value pairs. Get, Add and Delete
 * walk the tree from the root by a list of element names, and Update runs Delete then Add. The
 * depth that GetElement measures decides whether the end of the path is a record, an empty key or
 * a branch. Before a change the file can be copied to a backup, which is copied back on failure
 * when rollback is set. Between TransactionStart and TransactionEnd, Save leaves the file
 * untouched, so changes stay in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Text;
using System.IO;
using System.Xml;

using MyClassLibrary.OBJECTMODEL;

namespace MyClassLibrary.XML
{
    /// <summary>
    /// Every read and change goes through mXElement, and the in-memory tree is written to the file
    /// only by Save.
    /// </summary>
    public class XmlMasterAccess : IDisposable
    {
        /// <summary>
        /// ファイルパス
        /// </summary>
        private StringBuilder mXmlFile = null;
        /// <summary>
        /// トランザクションフラグ
        /// </summary>
        private bool mTransaction = false;
        /// <summary>
        /// データコンテナ
        /// </summary>
        private XElement mXElement = null;
        #region IDisposable Support
        /// <summary>
        /// Set by the first Dispose call so that later calls do nothing.
        /// </summary>
        private bool disposedValue = false; // 重複する呼び出しを検出するには

        #endregion

        /// <summary>
        /// 標準コンストラクタ（カレントフォルダからデフォルト名を使用）
        /// </summary>
        public XmlMasterAccess()
        {
            // The folder is joined after a doubled slash, and the file name carries its own
            // leading backslash, because CommonGenerateInstance joins path and file with no
            // separator.
            CommonGenerateInstance(AppDomain.CurrentDomain.BaseDirectory + "//" + Properties.Resource.DATA_FOLDER,
                                   "\\" + Properties.Resource.DEFAULT_NAME);
        }

        /// <summary>
        /// 標準コンストラクタ
        /// </summary>
        /// <param name="path">カレントパス</param>
        /// <param name="file">読み込みファイル名</param>
        public XmlMasterAccess(string path, string file)
        {
            CommonGenerateInstance(path, file);
        }

        /// <summary>
        /// 生成処理共通
        /// </summary>
        /// <param name="path">カレントパス</param>
        /// <param name="file">読み込みファイル名</param>
        private void CommonGenerateInstance(string path,string file)
        {
            // Null or empty arguments are rejected before anything touches the disk.
            if (string.IsNullOrEmpty(path))
                throw new Exception(Properties.Resource.ERR_ARGUMENT);
            if (string.IsNullOrEmpty(file))
                throw new Exception(Properties.Resource.ERR_ARGUMENT);

            // ディレクトリが無い場合は生成する
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            // The file name must contain exactly one backslash, since it is appended straight onto
            // the folder path; for example "\\data.xml" passes, while "data.xml" and "a\\b.xml"
            // both throw.
            if (file.Where(c => c == '\\').Count() != 1)
                throw new Exception(Properties.Resource.ERR_ARGUMENT);

            // ファイルが無い場合は生成する
            if (!File.Exists(path + file))
                using (XmlWriter w = XmlWriter.Create(path + file))
                {
                    // stateはWritet
                    w.WriteStartDocument();

                    // A new file holds only the root element named by XML_ROOT; WriteEndDocument
                    // closes it, leaving an empty root that Add can build under.
                    w.WriteStartElement(Properties.Resource.XML_ROOT);

                    // stateはStart
                    w.WriteEndDocument();

                    w.Close();
                }

            // ファイルを開く
            mXmlFile = new StringBuilder();
            mXmlFile.Append(path + file);
            // The full path is kept for Reload, Save and the backup copies, and the whole file is
            // parsed here, so a file that is not well-formed XML makes construction fail.
            mXElement = XElement.Load(mXmlFile.ToString());
        }

        /// <summary>
        /// 再読み込み
        /// </summary>
        public void Reload()
        {
            // Replaces the in-memory tree with the file's contents and drops any change that has
            // not been saved.
            mXElement = XElement.Load(mXmlFile.ToString());
        }

        /// <summary>
        /// Marks a transaction and copies the current file to the backup name (path plus
        /// TEMP_SUFFIX), overwriting any older backup. Until the transaction ends, Save writes
        /// nothing, so changes live only in mXElement and any backup taken by Add or Delete still
        /// matches this starting file.
        /// </summary>
        public bool TransactionStart()
        {
            mTransaction = true;

            File.Copy(mXmlFile.ToString(), mXmlFile?.ToString() + Properties.Resource.TEMP_SUFFIX, true);

            return mTransaction;
        }

        /// <summary>
        /// Since Save wrote nothing during the transaction, the file still holds its state from
        /// TransactionStart, and reloading it throws away every change made in memory.
        /// </summary>
        public bool TransactionCancel()
        {
            mTransaction = false;

            Reload();

            return true;
        }

        /// <summary>
        /// The flag is cleared first because Save skips writing while it is set; all changes from
        /// the transaction are then written in one Save, and the backup is copied back if that
        /// write fails.
        /// </summary>
        public bool TransactionEnd()
        {
            mTransaction = false;
            return Save(true);
        }

        /// <summary>
        /// データの取得を行う
        /// </summary>
        /// <param name="key">キー群</param>
        /// <returns>値（キーなし、階層データの場合は空を返却する）</returns>
        /// <remarks>
        /// データ構造
        /// Root
        /// ├A
        /// │├B
        /// ││├Cowenkey0,caption0
        /// │││├B1,data1
        /// │││└B2,data2
        /// ││└C1(有効)
        /// ││└C2(無効)
        /// ││└C3(無効)
        /// ││
        /// │└D1
        /// │└D1(無効)
        /// │└D1(無効)
        /// │
        /// └E1
        /// └E1(無効)
        /// └E1(無効)
        /// 例：Get(["A","B","C"])→"cowenkey0","caption0",("data0","data1") 
        /// ※「A」「D1」「E1」はキーのみで値は空を返却する
        /// </remarks>
        public DataContainer Get(List<string> key)
        {
            // A null or empty key list throws, but a path that does not exist returns an empty
            // container.
            if (key == null)
                throw new Exception(Properties.Resource.ERR_ARGUMENT);
            // キーが0個の場合は例外
            if (key.Count == 0)
                throw new Exception(Properties.Resource.ERR_ARGUMENT);
            // 結果用文字列を生成
            DataContainer value = new DataContainer();

            // セットしたキーからXElementを取得する
            int keycnt = 0;
            // The first name is looked up under the root, and each later name under the element
            // found before it.
            XElement parent = mXElement.Element(key[keycnt]);

            // break処理
            if (parent == null)
            {
                return value;
            }
            else
            {
                // The loop stops after the last key or once a lookup returns null, so a missing
                // key in the middle leaves parent null.
                while (true)
                {
                    //キー数はカウントアップして取得
                    keycnt++;

                    if (keycnt >= key.Count)
                        break;

                    // break処理
                    // XElement値がnullの場合はbreak
                    if (parent == null)
                        break;

                    parent = parent.Element(key[keycnt]);
                }
            }

            // break処理
            if (parent == null)
            {
                return value;
            }

            // キー分XElement値を取得したら下位キーの取得を行い、XElementの要素数を取得する
            // 同列の要素が1以上ある場合は値を取得する
            // どれにも当てはまらない場合（ないはず）はそのまま空を返却する
            // Depth is the deepest level below the element. A leaf gives 0. An element whose
            // children are all leaves gives 1, for example C with children cowenkey0, B1 and B2.
            int childlevel = GetElement(parent, 0);
            // Only a record yields data. In the remarks' tree, Get of A, B, C reaches C at depth 1
            // and gives OwnKey cowenkey0, DataName caption0 and the pairs B1/data1 and B2/data2. A
            // leaf or a deeper branch such as A returns the container with nothing set.
            if (childlevel == 1)
            {
                List<string[]> values = new List<string[]>();
                value.DataValue = values;
                int cnt = 0;
                // Child order matters: the first child is read as the own key and caption, and
                // every later child becomes a pair.
                foreach (XElement data in parent.Elements())
                {
                    if (cnt == 0)
                    {
                        value.OwnKey = data.Name.ToString();
                        value.DataName = data.Value;
                        cnt++;
                    }
                    else
                    {
                        string[] datas = { data.Name.ToString(), data.Value };
                        values.Add(datas);
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Returns the height below an element by passing the level down. A leaf returns the level
        /// it was given, and a parent raises the level by one for its children and keeps the
        /// largest result. For C in the remarks each leaf child returns 1, so GetElement(C, 0) is
        /// 1, and for B it is 2.
        /// </summary>
        private int GetElement(XElement element,int childlevel)
        {
            int level = childlevel;
            if (element.HasElements)
            {
                childlevel++;
                foreach (XElement data in element.Elements())
                {
                    level = Math.Max(level, GetElement(data, childlevel));
                }
            }
            return level;
        }

        /// <summary>
        /// 全データの取得を行う
        /// </summary>
        /// <param name="keys">キー群の一覧</param>
        /// <param name="data">値の一覧</param>
        public bool GetAll(ref List<List<string>> keys, ref List<DataContainer> data)
        {
            // Both lists must be supplied. Found records are appended after whatever the lists
            // already hold, and keys[i] is the path of data[i].
            if (keys == null)
                throw new Exception(Properties.Resource.ERR_ARGUMENT);
            if (data == null)
                throw new Exception(Properties.Resource.ERR_ARGUMENT);

            bool result = false;
            // An empty root returns false and leaves both lists unchanged.
            if (mXElement.HasElements)
            {
                result = GetChildElement(mXElement,ref keys, ref data);
            }
            return result;
        }

        /// <summary>
        /// 最下層までを検索し、下位ツリーのデータも取得する
        /// </summary>
        /// <param name="element">検索元の要素</param>
        /// <param name="keylist">キー群の一覧</param>
        /// <param name="datalist">値の一覧</param>
        /// <returns>データを取得した場合：true</returns>
        private bool GetChildElement(XElement element, ref List<List<string>> keylist, ref List<DataContainer> datalist)
        {
            bool result = false;
            foreach (XElement data in element.Elements())
            {
                // 最下層の場合取得を行う
                // Depth 1 is reported as a record, and anything deeper is searched further down. An
                // element with no children, such as a key emptied by Delete, is no record.
                if (GetElement(data, 0) > 1)
                {
                    // Branches are searched recursively in document order, so records are listed
                    // depth first.
                    result = GetChildElement(data, ref keylist, ref datalist);
                }
                else if (data.HasElements)
                {
                    DataContainer val = new DataContainer();
                    List<string[]> values = new List<string[]>();
                    val.DataValue = values;
                    int cnt = 0;
                    foreach (XElement dataval in data.Elements())
                    {
                        if (cnt == 0)
                        {
                            val.OwnKey = dataval.Name.ToString();
                            val.DataName = dataval.Value;
                            cnt++;
                        }
                        else
                        {
                            string[] datas = { dataval.Name.ToString(), dataval.Value };
                            values.Add(datas);
                        }
                    }

                    // The key path is built by walking up through Parent and collecting names
                    // until the next element is the root, then reversing. For record C under A and
                    // B this collects C, B, A and stores A, B, C.
                    datalist.Add(val);

                    // 値に一番近いキー群を取得する
                    XElement value = data;
                    List<string> keys = new List<string>();
                    while (true)
                    {
                        keys.Add(value.Name.ToString());
                        value = value.Parent;

                        if (value.Name.ToString() == Properties.Resource.XML_ROOT)
                            break;
                    }
                    keys.Reverse();
                    keylist.Add(keys);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// データの登録を行う
        /// </summary>
        /// <param name="key">キー群</param>
        /// <param name="data">値</param>
        /// <param name="rollback">例外発生時のロールバックフラグ</param>
        /// <returns>登録正常終了：true</returns>
        /// <remarks>データ構造は「Get」を参照すること</remarks>
        public bool Add(List<string> key, DataContainer data, bool rollback = true)
        {
            bool result = false;

            if (key == null)
                throw new Exception(Properties.Resource.ERR_ARGUMENT);
            // キーが0個の場合は例外
            if (key.Count == 0)
                throw new Exception(Properties.Resource.ERR_ARGUMENT);
            if (data == null)
                throw new Exception(Properties.Resource.ERR_ARGUMENT);
            if (data.DataValue == null)
                throw new Exception(Properties.Resource.ERR_ARGUMENT);

            try
            {
                // The backup is taken before the tree changes so that Save can restore it if the
                // write fails; Update passes false here because its Delete already made the
                // backup.
                if (rollback)
                    File.Copy(mXmlFile.ToString(), mXmlFile?.ToString() + Properties.Resource.TEMP_SUFFIX, true);

                // Missing elements along the path are created, so Add can build a whole new
                // branch; the last element becomes the holder of the record.
                XElement parent = mXElement;
                int cnt = 0;
                while (true)
                {
                    // キーの数だけ処理を行う
                    if (cnt >= key.Count)
                        break;

                    // キーに該当情報がない場合は要素を作成する
                    XElement child = parent.Element(key[cnt]);
                    if (child == null)
                    {
                        child = new XElement(key[cnt]);
                        parent.Add(child);
                    }
                    parent = child;
                    cnt++;
                }

                // Depth 1 means the holder already has a record, so Add returns false without
                // saving. Depth 0 means it is new or empty, so the record is written. Any greater
                // depth means a branch and throws.
                int chklevel = GetElement(parent, 0);
                // データが存在する場合は登録を行わない
                if (chklevel == 1)
                    return result;
                // データが下位層にあった場合は例外とする
                else if (chklevel == 0)
                {
                    // Written first so that Get and GetAll read it back as OwnKey and DataName.
                    XElement datakey = new XElement(data.OwnKey)
                    {
                        Value = data.DataName
                    };
                    parent.Add(datakey);
                    // Pairs are added only when DataValue's runtime type is exactly
                    // List<string[]>, and each entry must have exactly two strings, name then
                    // value. Other entries are skipped, so a record may hold only its own key.
                    if (data.DataValue.GetType() == typeof(List<string[]>))
                    {
                        List<string[]> values = (List<string[]>)data.DataValue;
                        foreach (string[] value in values)
                        {
                            if (value.Length == 2)
                            {
                                datakey = new XElement(value[0])
                                {
                                    Value = value[1]
                                };
                                parent.Add(datakey);
                            }
                        }
                    }
                    // Inside a transaction Save just returns true and leaves the file as it was.
                    result = Save(rollback);
                }
                else
                    throw new Exception(Properties.Resource.ERR_DATA_STRUCT);
            }
            catch
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// Replaces a record by removing the element at the key path and adding it again with the
        /// new data. Because Add appends, the rebuilt element moves to the end of its siblings. The
        /// result is false with nothing changed when the path is missing or does not end in a
        /// record.
        /// </summary>
        public bool Update(List<string> key, DataContainer data, bool rollback = true)
        {
            if (key == null)
                throw new Exception(Properties.Resource.ERR_ARGUMENT);
            // キーが0個の場合は例外
            if (key.Count == 0)
                throw new Exception(Properties.Resource.ERR_ARGUMENT);
            if (data == null)
                throw new Exception(Properties.Resource.ERR_ARGUMENT);
            if (data.DataValue == null)
                throw new Exception(Properties.Resource.ERR_ARGUMENT);

            bool result = false;
            try
            {
                // Nothing is added if the key is missing or not a record. With rollback set, a
                // failed Add restores the file and the tree from the backup taken by Delete.
                if (Delete(key, rollback))
                    result = Add(key, data, false);
            }
            catch
            {
                if (rollback)
                {
                    File.Copy(mXmlFile?.ToString() + Properties.Resource.TEMP_SUFFIX, mXmlFile.ToString(), true);
                    Reload();
                }
                throw;
            }

            return result;
        }

        public bool Delete(List<string> key, bool rollback = true)
        {
            if (key == null)
                throw new Exception(Properties.Resource.ERR_ARGUMENT);
            // キーが0個の場合は例外
            if (key.Count == 0)
                throw new Exception(Properties.Resource.ERR_ARGUMENT);

            bool result = false;
            try
            {
                // セットしたキーからXElementを取得する
                int cnt = 0;
                XElement parent = mXElement;
                while (true)
                {
                    if (cnt >= key.Count)
                        break;

                    XElement child = parent.Element(key[cnt]);
                    // A missing name anywhere on the path returns false without touching the file
                    // or the backup.
                    if (child == null)
                        return result;

                    parent = child;
                    cnt++;
                }

                // Only an element that holds a record (depth 1) is removed, together with its own
                // key and its pairs. An empty key or a branch gives false, and nothing is saved.
                if (parent.HasElements)
                {
                    int childlevel = GetElement(parent, 0);
                    if (childlevel == 1)
                    {
                        if (rollback)
                            File.Copy(mXmlFile.ToString(), mXmlFile?.ToString() + Properties.Resource.TEMP_SUFFIX, true);

                        // The ancestors stay in place even if they become empty, and
                        // GetChildElement skips such empty keys.
                        parent.Remove();

                        result = Save(rollback);
                    }
                }
            }
            catch
            {
                throw;
            }

            return result;
        }

        private bool Save(bool rollback)
        {
            try
            {
                // Outside a transaction the tree is saved and then reloaded, so mXElement becomes
                // a fresh parse of what was written.
                if (!mTransaction)
                {
                    mXElement.Save(mXmlFile.ToString());
                    Reload();
                }
            }
            catch
            {
                // With rollback set, the backup is copied over the file and reloaded, returning
                // the tree to the backup's state. Either way the caller gets ERR_DATA_ACCESS in
                // place of the original exception.
                if(rollback)
                {
                    File.Copy(mXmlFile?.ToString() + Properties.Resource.TEMP_SUFFIX, mXmlFile.ToString(), true);
                    Reload();
                }
                throw new Exception(Properties.Resource.ERR_DATA_ACCESS);
            }
            return true;
        }

        #region IDisposable Support
        /// <summary>
        /// Only the stored path is cleared, and the loaded tree is kept.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (mXmlFile != null)
                        mXmlFile.Clear();
                }

                disposedValue = true;
            }
        }

        // このコードは、破棄可能なパターンを正しく実装できるように追加されました。
        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを上の Dispose(bool disposing) に記述します。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
