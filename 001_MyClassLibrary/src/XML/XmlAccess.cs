/*
 * Keeps an XML file of named groups of name/value pairs, edited in memory and written back on
 * request. Create chooses the path, makes an empty root file if none exists, copies it to a work
 * file and loads that copy into mXElement. Add, Search, SelectAll and Delete then read or change
 * only that in-memory root. Finish saves the root to the original path and clears both path
 * fields, so Create must run before any other call and again after each Finish.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

using MyClassLibrary.Properties;

namespace MyClassLibrary.XML
{
    public class XmlAccess
    {
        /// <summary>
        /// XMLファイル情報
        /// </summary>
        private StringBuilder mXmlPath = null;
        /// <summary>
        /// Path of the working copy: the main path with Resource.TEMP_SUFFIX appended.
        /// </summary>
        private StringBuilder mXmlWork = null;
        /// <summary>
        /// In-memory root element. It is loaded from the working copy, every edit goes here, and
        /// nothing reaches disk until Finish.
        /// </summary>
        private XElement mXElement = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public XmlAccess() { }

        /// <summary>
        /// 指定されたパスにXMLファイルを作成
        /// パスが無い場合は、デフォルトのパスに作成処理を行う
        /// </summary>
        /// <param name="pPath">XMLファイルが作成されるパス</param>
        /// <returns>処理が成功した場合にはTrueを返す</returns>
        public bool Create(string pPath)
        {
            StringBuilder wPath = null;

            try
            {
                wPath = new StringBuilder();

                if (string.IsNullOrEmpty(pPath) == true || pPath.Length == 0)
                {
                    // With no path given, the file is placed in the user's temp folder under
                    // Resource.DEFAULT_NAME.
                    wPath.Append(Path.GetTempPath() + Resource.DEFAULT_NAME);
                }
                else
                {
                    wPath.Append(pPath);
                }

                mXmlPath = new StringBuilder();
                mXmlPath.Append(wPath);

                mXmlWork = new StringBuilder();
                mXmlWork.Append(wPath);
                mXmlWork.Append(Resource.TEMP_SUFFIX);

                if (File.Exists(mXmlPath.ToString()) == false)
                {
                    // WriteEndDocument closes the still-open root element, so a new file holds
                    // just an empty root named Resource.XML_ROOT.
                    using (var wWriter = XmlWriter.Create(mXmlPath.ToString()))
                    {
                        wWriter.WriteStartDocument();
                        wWriter.WriteStartElement(Resource.XML_ROOT);
                        wWriter.WriteEndDocument();
                        wWriter.Close();
                    }
                }

                // The copy overwrites any earlier working copy. Loading from the copy leaves the
                // original file unchanged until Finish saves over it.
                File.Copy(mXmlPath.ToString(), mXmlWork.ToString(), true);

                /// XML作業ファイルを読み込み、要素を抜き出す
                /// 要素が複数の場合は、Scanメソッドでアクセスして解析する
                mXElement = XElement.Load(mXmlWork.ToString());
            }
            catch (XmlException)
            {
                if (wPath != null)
                {

                    wPath.Clear();
                }

                wPath = null;

                // A malformed existing file ends here with false. mXmlPath and mXmlWork are
                // already set, but mXElement keeps its earlier value, which is null on a first
                // call. Other errors are rethrown.
                return false;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (wPath != null)
                {
                    wPath.Clear();
                }
                wPath = null;
            }
            return true;
        }

        /// <summary>
        /// 指定されたキーに配列として StringArraysオブジェクト 配列を追加する
        /// 多次元配列となるので、取り出し時は場当たり的な処理となる
        /// </summary>
        /// <param name="pKey">XML要素の親として扱う名称を指定する</param>
        /// <param name="pDatas">データを保持するためにArrayList構造体を使用する</param>
        /// <returns>処理完了の場合にはTrueを返す</returns>
        public Boolean Add(string pKey, ArrayList pDatas)
        {
            XElement wElement = null;
            XElement wRootElement = null;
            ArrayList wStringArrays = null;

            try
            {
                if (string.IsNullOrEmpty(pKey) == true) return false;

                if (pDatas == null || pDatas.Count == 0) return false;

                // Any existing group with this key is removed first, so Add replaces a group
                // rather than duplicating it. Search returns an empty list, not null, for a group
                // with no children, so that group is still deleted.
                wStringArrays = Search(pKey);
                if (wStringArrays != null)
                {
                    Delete(pKey);
                }

                wRootElement = new XElement(pKey); // 特定のキーで作成してラベルとして扱う
                // Every item must be a string[] of at least two entries, giving the child name and
                // its text. Any other item type throws an InvalidCastException, and a shorter
                // array throws IndexOutOfRangeException.
                foreach (string[] s in pDatas)
                {
                    wElement = new XElement(s[0], new XText(s[1]));
                    wRootElement.Add(wElement);
                }

                // The group is added after the existing ones, so a replaced group moves to the end
                // of the root.
                mXElement.Add(wRootElement);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (wStringArrays != null)
                {
                    wStringArrays.Clear();
                }
                wStringArrays = null;
            }

            return true;
        }

        /// <summary>
        /// 内部のXML要素クラス配列を検索する
        /// 但し、出力は単一の配列を文字列で出力するため、使用時には配列を再構成する必要がある
        /// </summary>
        /// <param name="pKey">検索を実行するキーを指定する</param>
        /// <returns>指定されたキーがヒットした場合に検索結果の文字列配列を返す</returns>
        public ArrayList Search(string pKey)
        {
            ArrayList wStringArrays = null;
            ArrayList wParentArrays = null;

            if (string.IsNullOrEmpty(pKey) == true)
            {
                return wStringArrays;
            }

            try
            {
                // Throws a NullReferenceException if Create has not loaded mXElement. If several
                // groups share the key, each match replaces the result, so the last one wins.
                foreach (XElement e in mXElement.Elements())
                {
                    if (e.Name == pKey)
                    {
                        // 要素毎に親配列を作る
                        // 親配列の中に文字列配列を作る
                        // pKeyの時は、親配列の添字「０」にpKey情報の文字列配列を作る
                        wStringArrays = new ArrayList();

                        foreach (XElement c in e.Elements())
                        {
                            // 格納順に　@0 = 名称、@1 = 値　で格納する
                            // 故に、直前に並び順も維持する必要がある

                            wParentArrays = new ArrayList();
                            // Each entry is a two-item ArrayList. Item 0 is the child's XName, not
                            // a string, and item 1 is its text value. Without a match the method
                            // returns null.
                            wParentArrays.Add(c.Name);
                            wParentArrays.Add(c.Value);
                            wStringArrays.Add(wParentArrays);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
            }

            return wStringArrays;
        }

        /// <summary>
        /// 内部のXML要素クラス配列から要素の配列を除いて検索する
        /// 出力は親配列の後に子要素配列を亜破してから再帰的に抽出を行うため、
        /// 常に親配列を抜き出してから子配列を格納する
        /// </summary>
        /// <returns>格納した配列を返す</returns>
        public ArrayList SelectAll()
        {
            ArrayList wDatas = null;
            ArrayList wStringArrays = null;

            try
            {
                wDatas = new ArrayList();

                foreach (XElement e in mXElement.Elements())
                {
                    // The result is one flat list. Each group contributes a marker entry
                    // [Resource.LABEL_KEY, group name], followed by its [child name, value]
                    // entries. For example, <A><x>1</x></A> gives [[LABEL_KEY, A], [x, "1"]], so a
                    // reader must split the list at the marker entries.
                    wStringArrays = new ArrayList();
                    wStringArrays.Add(Resource.LABEL_KEY);
                    wStringArrays.Add(e.Name);
                    wDatas.Add(wStringArrays);

                    foreach (XElement c in e.Elements())
                    {
                        // 格納順に　@0 = 名称、@1 = 値　で格納する
                        // 故に、直前に並び順も維持する必要がある

                        wStringArrays = new ArrayList();
                        wStringArrays.Add(c.Name);
                        wStringArrays.Add(c.Value);
                        wDatas.Add(wStringArrays);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
            }

            return wDatas;
        }

        /// <summary>
        /// 指定されたキーと一致した最初の要素を削除する
        /// </summary>
        /// <param name="pKey">検索対象の要素を指定する</param>
        /// <returns>削除処理が正常に終了した場合にTrueを返す</returns>
        public bool Delete(string pKey)
        {
            try
            {
                if (string.IsNullOrEmpty(pKey) == true) return false;

                if (mXElement == null)
                {
                    // Delete is the only method that checks for a missing root and throws
                    // Resource.ERR_LOGICAL. The other methods fail with a NullReferenceException
                    // instead.
                    throw new Exception(Resource.ERR_LOGICAL);
                }

                foreach (XElement e in mXElement.Elements())
                {
                    if (e.Name == pKey)
                    {
                        // Only the first matching group is removed. Returning at once also stops
                        // the enumeration of the tree just changed.
                        e.Remove();
                        return true;
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            { }

            return false;
        }

        /// <summary>
        /// 作業用ファイルのXML要素を保存する
        /// </summary>
        /// <returns>XML要素の保存に成功した場合にはTrueを返す</returns>
        public bool Finish()
        {
            try
            {
                // If Create never ran, mXmlPath is null here. The finally block's Clear then
                // throws as well.
                if (string.IsNullOrEmpty(mXmlPath.ToString()) == true || mXmlPath.Length == 0)
                {
                    return true;
                }

                if (string.IsNullOrEmpty(mXmlWork.ToString()) == true || mXmlWork.Length == 0)
                {
                    return true;
                }

                // An empty root is written too, so deleting every group empties the file.
                if (mXElement == null)
                {
                    return true;
                }

                // The in-memory root is saved over the original path, not the working copy.
                mXElement.Save(mXmlPath.ToString());
            }
            catch
            {
                throw;
            }
            finally
            {
                // Both paths are dropped even when Save fails. Any later Finish throws until
                // Create is called again, while mXElement stays loaded.
                mXmlPath.Clear();
                mXmlPath = null;

                mXmlWork.Clear();
                mXmlWork = null;
            }

            return true;
        }







    }
}
