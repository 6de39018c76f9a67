/*
 * Holds an XML file as an in-memory LINQ to XML tree and lets callers add, change, delete and read
 * groups of name/text child elements, each group found by a path of element names. Create builds
 * the file paths from the constructor's directory, makes the file with an empty root if it is
 * missing, loads it into mXElement, and can copy it to a working file. Add, Update, Delete and Get
 * locate their target through Find and FindKey, and each change stays in memory until Save writes
 * the tree to the main file. Finish drops the paths and the tree.
 */
using MyClassLibrary.Properties;
using System;
using System.Collections;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace MyClassLibrary.XML
{
    public class XmlMultiAccess
    {
        /// <summary>
        /// XMLファイルのパス
        /// </summary>
        private StringBuilder mXmlPath = null;
        /// <summary>
        /// XMLファイル
        /// </summary>
        private StringBuilder mXmlFile = null;
        /// <summary>
        /// 作業用XMLファイル
        /// </summary>
        private StringBuilder mXmlWork = null;
        /// <summary>
        /// LINQToXMLルート
        /// </summary>
        private XElement mXElement = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public XmlMultiAccess()
        {
            // The application base directory is used as it is; Create appends the file name
            // straight onto this text.
            mXmlPath = new StringBuilder(AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sPath">作業用XMLファイルを生成するパス</param>
        public XmlMultiAccess(string sPath)
        {
            // The directory must already exist; Create later adds the file name to this text
            // without inserting a separator.
            if (string.IsNullOrEmpty(sPath))
            {
                throw new Exception(Resource.ERR_ARGUMENT);
            }

            if (!Directory.Exists(sPath))
            {
                throw new Exception(Resource.ERR_ARGUMENT);
            }

            if (mXmlPath != null)
            {
                mXmlPath.Clear();
            }
            else
            {
                mXmlPath = new StringBuilder();
            }

            mXmlPath.Append(sPath);
        }

        /// <summary>
        /// 作業用XMLファイル生成
        /// </summary>
        /// <param name="sFile">ファイル名</param>
        /// <param name="bOverWrite">OERWRITE</param>
        /// <returns>生成結果</returns>
        public bool Create(string sFile, bool bOverWrite = false)
        {
            bool bReturn = false;

            try
            {
                // 引数チェック
                if (string.IsNullOrEmpty(sFile))
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                // The name must hold exactly one backslash: "a.xml" and "x\y\a.xml" both throw,
                // while "\a.xml" passes and is joined directly onto the directory text.
                if (sFile.Where(c => c == '\\').Count() != 1)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                // ファイルパス作成
                mXmlFile = new StringBuilder(mXmlPath.ToString());
                mXmlFile.Append(sFile);
                mXmlWork = new StringBuilder();
                mXmlWork.Append(mXmlFile.ToString());
                // The working path is the main file path with Resource.TEMP_SUFFIX appended, so
                // the working file sits beside the main file.
                mXmlWork.Append(Resource.TEMP_SUFFIX);

                if (!File.Exists(mXmlFile.ToString()))
                {
                    // 新規作成
                    using (XmlWriter writer = XmlWriter.Create(mXmlFile.ToString()))
                    {
                        // A missing file is created holding only an empty root element named
                        // Resource.XML_ROOT; WriteEndDocument closes that still-open element.
                        writer.WriteStartDocument();
                        writer.WriteStartElement(Resource.XML_ROOT);
                        writer.WriteEndDocument();
                        writer.Close();
                    }
                }

                // XMLファイル読込
                mXElement = XElement.Load(mXmlFile.ToString());

                // 作業用ファイル生成
                if (!bOverWrite)
                {
                    // Without bOverWrite, the file is still loaded and the paths are set, so later
                    // edits and Save work. The method returns false because no working copy was
                    // made.
                    return bReturn;
                }

                // The third argument replaces a working file left over from an earlier run.
                File.Copy(mXmlFile.ToString(), mXmlWork.ToString(), true);
                bReturn = true;
            }
            catch (XmlException)
            {
                // A malformed file gives false instead of an exception. Nothing stays loaded, so
                // Save can't write an earlier tree over the file.
                mXElement = null;
                return bReturn;
            }
            catch
            {
                throw;
            }

            return bReturn;
        }

        /// <summary>
        /// ファイル保存
        /// </summary>
        /// <returns>保存結果</returns>
        public bool Save()
        {
            try
            {
                // Save reports false instead of throwing until Create has set the paths and loaded
                // a tree.
                if (mXmlPath == null || 0 == mXmlPath.Length)
                {
                    return false;
                }

                if (mXmlFile == null || 0 == mXmlPath.Length)
                {
                    return false;
                }

                if (mXmlWork == null || 0 == mXmlWork.Length)
                {
                    return false;
                }

                if (mXElement == null)
                {
                    return false;
                }

                // Only the main file is written; the working copy made by Create stays as it was.
                mXElement.Save(mXmlFile.ToString());
            }
            catch
            {
                throw;
            }

            return true;
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public void Finish()
        {
            try
            {
                if (mXmlPath != null && 0 != mXmlPath.Length)
                {
                    mXmlPath.Clear();
                }

                if (mXmlFile != null && 0 != mXmlPath.Length)
                {
                    mXmlFile.Clear();
                }

                if (mXmlWork != null && 0 != mXmlWork.Length)
                {
                    mXmlWork.Clear();
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Nothing is saved here, so unsaved edits are lost. After this, Save returns
                // false, and the lookups in Add, Update, Delete and Get need a new Create before
                // they can search the tree.
                mXmlPath = null;
                mXmlFile = null;
                mXmlWork = null;
                mXElement = null;
            }
        }

        /// <summary>
        /// データ追加
        /// </summary>
        /// <param name="alKey">キーリスト</param>
        /// <param name="alData">データリスト</param>
        /// <param name="bOverWrite">OverWrite</param>
        public bool Add(ArrayList alKey, ArrayList alData, bool bOverWrite = false)
        {
            try
            {
                if (alKey == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                if (alData == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                // キーがすでに存在するか確認
                XElement xElementCreated = Find(alKey);
                // An existing target is edited in place inside mXElement. With bOverWrite false,
                // the call returns false and changes nothing.
                if (xElementCreated != null)
                {
                    if (!bOverWrite)
                    {
                        // 上書きしない場合
                        return false;
                    }

                    // 上書きする場合
                    xElementCreated.RemoveAll();

                    // RemoveAll has already taken off all children and attributes, so the target
                    // ends up holding only the new pairs. For example, data [["x","1"]] leaves
                    // just <x>1</x>.
                    foreach (object oValue in alData)
                    {
                        // Each data item must be a string array, and any other type throws
                        // InvalidCastException. Items that are null or not exactly two long are
                        // skipped; the first entry is the element name and the second its text.
                        string[] sKeyValue = (string[])oValue;
                        if (sKeyValue != null && 2 == sKeyValue.Length)
                        {
                            xElementCreated.Add(new XElement(sKeyValue[0], new XText(sKeyValue[1])));
                        }
                    }

                    return true;
                }

                // 作業用XElement作成
                XElement xElementCurrent = XElement.Parse(mXElement.ToString());

                // 同一ネームの最初のエレメントを取得
                XElement xKeyCheck = xElementCurrent.Element(alKey[0].ToString());
                // Only the first top element named alKey[0] in the working copy is used. When none
                // exists, a detached element is made, which joins the tree only in the final step.
                if (xKeyCheck == null)
                {
                    xKeyCheck = new XElement(alKey[0].ToString());
                }

                // With a single key, the pairs go straight under that top element; longer paths go
                // through AddPoint from the second key on.
                if (1 == alKey.Count)
                {
                    foreach (object oValue in alData)
                    {
                        string[] sKeyValue = (string[])oValue;
                        if (sKeyValue != null && 2 == sKeyValue.Length)
                        {
                            xKeyCheck.Add(new XElement(sKeyValue[0], new XText(sKeyValue[1])));
                        }
                    }
                }
                else
                {
                    // 末端のXELEMENTを発見
                    AddPoint(alKey, alData, 1, xKeyCheck);
                }

                // ROOTXELEMENTと連結
                // An existing first element was changed inside the working copy, which then
                // replaces the tree; only a new first element is appended to the tree.
                if (xKeyCheck == null || !xKeyCheck.HasElements || xKeyCheck.Parent != null)
                {
                    // For example, with no <A> in the tree, keys ["A","B"] and data [["x","1"]],
                    // the detached A gains <B><x>1</x></B> and is appended below. If alData held
                    // no valid pair, A stays empty, and the unchanged copy takes the tree's place,
                    // so nothing is added.
                    mXElement = xElementCurrent;
                }
                else
                {
                    mXElement.Add(xKeyCheck);
                }
            }
            catch
            {
                throw;
            }

            return true;
        }

        /// <summary>
        /// Add時のポイント探査
        /// </summary>
        /// <param name="alKey">キーリスト</param>
        /// <param name="alData">データリスト</param>
        /// <param name="iCnt">キーカウンタ</param>
        /// <param name="xL">XElement</param>
        private void AddPoint(ArrayList alKey, ArrayList alData, int iCnt, XElement xL)
        {
            try
            {
                if (alKey == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                if (alData == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                if (xL == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                // From index iCnt on, each key is looked up among the current element's children,
                // taking the first child with that name or creating one if none exists. At the
                // last key, the pairs are added and the loop ends.
                for (int iIndex = iCnt; iIndex < alKey.Count; iIndex++)
                {
                    XElement xE = xL.Element(alKey[iIndex].ToString());

                    if (xE == null)
                    {
                        xE = new XElement(alKey[iIndex].ToString());
                        xL.Add(xE);
                    }

                    // For example, with keys ["A","B","C"] and iCnt 1, B is found or made under A,
                    // then C under B, and the pairs go under C.
                    if (iIndex == alKey.Count - 1)
                    {
                        // 最終キーまで探索
                        foreach (object oValue in alData)
                        {
                            string[] sKeyValue = (string[])oValue;
                            if (sKeyValue != null && 2 == sKeyValue.Length)
                            {
                                xE.Add(new XElement(sKeyValue[0], new XText(sKeyValue[1])));
                            }
                        }

                        break;
                    }
                    else
                    {
                        // The path goes on under this element, existing or just created, with the
                        // next key.
                        xL = xE;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// データ変更
        /// </summary>
        /// <param name="alKey">キーリスト</param>
        /// <param name="alData">データリスト</param>
        public bool Update(ArrayList alKey, ArrayList alData)
        {
            bool bRtn = false;

            try
            {
                if (alKey == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                if (alData == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                // アップデートキー取得
                XElement xEle = Find(alKey);
                if (xEle != null)
                {
                    // カレントの中に特定属性をさらに検索しアップデート
                    string[] sKeyValue = null;
                    // Each pair changes only the first direct child whose name equals its first
                    // entry; names with no such child are skipped, so Update never adds elements.
                    // True is returned whenever the target exists, even if nothing matched.
                    foreach (object oValue in alData)
                    {
                        // Each item must be a string array of at least two entries: the child
                        // name, then the new text.
                        sKeyValue = (string[])oValue;
                        foreach (XElement xE in xEle.Elements())
                        {
                            if (xE.Name.ToString() == sKeyValue[0])
                            {
                                // Setting Value replaces any child elements of the matched element
                                // with this text.
                                xE.Value = sKeyValue[1];
                                break;
                            }
                        }
                    }

                    bRtn = true;
                }
            }
            catch
            {
                throw;
            }

            return bRtn;
        }

        /// <summary>
        /// データ削除
        /// </summary>
        /// <param name="alKey">キーリスト</param>
        /// <returns>正常終了</returns>
        public bool Delete(ArrayList alKey)
        {
            bool bRtn = false;

            try
            {
                if (alKey == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                // 削除キー取得
                XElement xKey = Find(alKey);
                if (xKey != null)
                {
                    // 指定キーを削除
                    xKey.Remove();

                    bRtn = true;
                }
            }
            catch
            {
                throw;
            }

            return bRtn;
        }

        /// <summary>
        /// キーデータ取得
        /// </summary>
        /// <param name="alKey">>キーリスト</param>
        /// <returns>取得結果</returns>
        public ArrayList Get(ArrayList alKey)
        {
            ArrayList alReturn = null;

            try
            {
                if (alKey == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                XElement xKey = Find(alKey);
                // Null comes back when the path is not found, and an empty list when the target
                // exists but has no child elements.
                if (xKey != null)
                {
                    alReturn = new ArrayList();
                    string[] sKeyValue = null;

                    foreach (XElement xE in xKey.Elements())
                    {
                        // Each direct child becomes [name, Value]; for a child with its own
                        // children, Value is the joined text of all its descendants.
                        sKeyValue = new string[2];
                        sKeyValue[0] = xE.Name.ToString();
                        sKeyValue[1] = xE.Value;
                        alReturn.Add(sKeyValue);
                    }
                }
            }
            catch
            {
                throw;
            }

            return alReturn;
        }

        /// <summary>
        /// ファイル全取得
        /// </summary>
        /// <returns>取得結果</returns>
        public ArrayList GetAll()
        {
            ArrayList alReturn = null;

            try
            {
                // Null is returned before Create has loaded a tree. Each row lists the element
                // names from below the root down to a leaf, then the leaf's text. For example,
                // <A><B><x>1</x></B></A> gives ["A","B","x","1"], and a childless top element
                // <A>v</A> gives ["A","v"].
                if (mXElement != null)
                {
                    ArrayList alKeyList = new ArrayList();
                    ArrayList alKeep = null;

                    // ROOTTIARGET
                    foreach (XElement xE in mXElement.Elements())
                    {
                        // The path buffer restarts for each top element, while rows from every top
                        // element collect in one list.
                        alKeep = new ArrayList();
                        GetKeyAndData(xE, ref alKeyList, ref alKeep);
                    }

                    alReturn = alKeyList;
                }
            }
            catch
            {
                throw;
            }

            return alReturn;
        }

        /// <summary>
        /// キー・データ取得
        /// </summary>
        /// <param name="xTirget">TIRGETXML</param>
        /// <param name="alResult">RESULT</param>
        /// <param name="alKeep">KEEPER</param>
        private void GetKeyAndData(XElement xTirget, ref ArrayList alResult, ref ArrayList alKeep)
        {
            // alKeep holds the path of the current element: a level is added on entering an
            // element with children and taken off on leaving it.
            try
            {
                // An element counts as a leaf when it has no child elements, even if it holds
                // text. Only leaves produce rows, so an element with children adds its name to the
                // path but no row of its own.
                if (xTirget.Elements().Any())
                {
                    alKeep.Add(xTirget.Name.ToString());

                    foreach (XElement x in xTirget.Elements())
                    {
                        GetKeyAndData(x, ref alResult, ref alKeep);
                    }

                    // Taking off the last name after the children are done restores the path for
                    // this element's next sibling.
                    alKeep.RemoveAt(alKeep.Count - 1);
                }
                else
                {
                    // Each row starts as a new copy of the ancestor path, so the rows already in
                    // alResult stay unchanged.
                    ArrayList alEdit = new ArrayList(alKeep);

                    alEdit.Add(xTirget.Name.ToString());
                    alEdit.Add(xTirget.Value);

                    alResult.Add(alEdit);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Key取得
        /// </summary>
        /// <param name="alKey">キーリスト</param>
        /// <param name="xl">キーXElement</param>
        private void GetKey(ArrayList alKey, XElement xl)
        {
            try
            {
                if (alKey == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                if (xl == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                // データが末端かチェック
                if (!xl.Elements().Any())
                {
                    // 末端データ取得
                    string[] sKeyValue = new string[2];
                    sKeyValue[0] = xl.Name.ToString();
                    sKeyValue[1] = xl.Value;
                    alKey.Add(new ArrayList(sKeyValue));
                }
                else
                {
                    // キー取得
                    alKey.Add(xl.Name);

                    // 末端までループ
                    foreach (XElement xE in xl.Elements())
                    {
                        GetKey(alKey, xE);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 指定キー発見
        /// </summary>
        /// <param name="alKey">キーリスト</param>
        /// <returns>指定キーXELEMENT</returns>
        private XElement Find(ArrayList alKey)
        {
            XElement xReturn = null;

            try
            {
                // Create must have loaded mXElement before this runs, and an empty key list throws
                // when alKey[0] is read.
                if (alKey == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                // 先頭キーのXELEMENTを取得
                xReturn = mXElement.Element(alKey[0].ToString());

                // 1次元の場合はreturn
                if (1 == alKey.Count)
                {
                    // With one key, the result is the first top element with that name, or null.
                    return xReturn;
                }

                // xReturnが指定XELEMENTかChk
                if (xReturn != null)
                {
                    // Only the first top element named alKey[0] is searched; below it, FindKey
                    // tries every child with the matching name.
                    xReturn = FindKey(alKey, 1, xReturn);
                }
            }
            catch
            {
                throw;
            }

            return xReturn;
        }

        /// <summary>
        /// キーポイント探索
        /// </summary>
        /// <param name="al">キーコレクション</param>
        /// <param name="i">カウンタ</param>
        /// <param name="xITEM">目的位置XELEMNET</param>
        /// <returns>検索リザルト</returns>
        private XElement FindKey(ArrayList al, int i, XElement xITEM)
        {
            XElement xReturn = null;

            try
            {
                if (al == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                if (xITEM == null)
                {
                    throw new Exception(Resource.ERR_ARGUMENT);
                }

                // ALの次元まで探索
                foreach (XElement xE in xITEM.Elements(al[i].ToString()))
                {
                    // The search is depth-first with backtracking: each child with the current
                    // key's name is tried, and a failed deeper search moves on to the next such
                    // sibling. For example, under <A><B><C/></B><B><D/></B></A>, keys
                    // ["A","B","D"] fail in the first B and succeed in the second.
                    if (i < al.Count - 1)
                    {
                        xReturn = FindKey(al, i + 1, xE);
                        if (xReturn != null)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // At the last key, the first child with that name is the result; null
                        // comes back when no child at this level leads to a full match.
                        xReturn = xE;
                        break;
                    }
                }
            }
            catch
            {
                throw;
            }

            return xReturn;
        }
    }
}
