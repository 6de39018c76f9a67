/*
 * Holds a rectangular grid of Cell values, each with text in a StringBuilder, a background object
 * and a font size, kept as a collection of rows, and exports the grid to an Excel file.
 * CreateContainer must run first, because SetValueOfCell and OutToExcel throw while the grid is
 * still null. CreateContainer either builds a fresh grid or resizes the existing one in place.
 * Clone makes a deep copy with separate text builders. OutToExcel asks the user for a path with a
 * save dialog and copies every cell into XmlExcelAccess, which writes the file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Linq;

namespace MyClassLibrary.TOOL {
    /// <summary>
    /// データ格納クラス
    /// </summary>
    public class DataContainer : IDisposable {
        // プロパティ
        ObservableCollection<List<Cell>> mData = null;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public DataContainer() {
        }

        /// <summary>
        /// Each cell is copied into a new Cell with a new StringBuilder holding the same text, so
        /// editing the copy's text leaves the source unchanged. The background object is passed as
        /// the same reference, and the font size is copied by value. A container whose grid was
        /// never created returns a new container whose grid is also null.
        /// </summary>
        public DataContainer Clone() {
            DataContainer result = new DataContainer();

            try {
                if (mData != null) {
                    result.mData = new ObservableCollection<List<Cell>>();

                    for (int i = 0; i < mData.Count; i++) {
                        List<Cell> tmpcellrow = new List<Cell>();

                        // The column count comes from the first row for every row, so this relies
                        // on all rows having the same width.
                        for (int j = 0; j < mData[0].Count; j++) {
                            Cell tmpcell = new Cell(new System.Text.StringBuilder(mData[i][j].TextOfCell.ToString()), mData[i][j].BackGroundOfCell, mData[i][j].FontSizeOfCell);

                            tmpcellrow.Add(tmpcell);
                        }

                        result.mData.Add(tmpcellrow);
                    }
                }
            } catch {
                // Rethrows the exception unchanged, keeping its original stack trace.
                throw;
            }

            return result;
        }

        /// <summary>
        /// コンテナの再作成
        /// </summary>
        /// <param name="rowcount"></param>
        /// <param name="colcount"></param>
        public void CreateContainer(int rowcount, int colcount, bool datakeep = false) {
            try {
                // Both sizes must be at least 1; a zero or negative size throws before the grid is
                // touched.
                if (rowcount < 1) {
                    throw new Exception(Properties.Resource.ERR_ARGUMENT);
                }

                if (colcount < 1) {
                    throw new Exception(Properties.Resource.ERR_ARGUMENT);
                }

                if (mData == null) {
                    mData = new ObservableCollection<List<Cell>>();
                }

                // With datakeep, existing cells keep their contents and only the edges change:
                // rows are added or removed at the bottom and columns at the right.
                if (datakeep) {
                    int sabunrow = 0;
                    int sabuncol = 0;
                    
                    // An empty grid is treated as growing from 0 by 0, so every requested row and
                    // column is added.
                    if (mData.Count == 0) {
                        sabunrow = rowcount;
                        sabuncol = colcount;
                    } else {
                        sabunrow = rowcount - mData.Count;
                        sabuncol = colcount - mData[0].Count;
                    }

                    if (sabunrow > 0) {                                     //行数が増える場合
                        for (int i = 0; i < sabunrow; i++) {
                            List<Cell> cellrow = new List<Cell>();

                            // New rows are built at the old width (colcount - sabuncol), and the
                            // column step below then widens them along with the others. For
                            // example, going from 3x2 to 5x4 adds two rows of 2 cells, then gives
                            // each of the 5 rows 2 more cells. On an empty grid the new rows start
                            // with 0 cells.
                            for (int j = 0; j < colcount - sabuncol; j++) {
                                Cell cell = new Cell();

                                cellrow.Add(cell);
                            }

                            mData.Add(cellrow);
                        }
                    } else {                                                //行数が減る場合
                        // A difference of zero also reaches this branch and, once negated, removes
                        // nothing.
                        sabunrow *= -1;

                        for (int i = 0; i < sabunrow; i++) {
                            int target = mData.Count - 1;

                            // The current last row is removed each time, so the top rows are the
                            // ones kept.
                            mData.RemoveAt(target);
                        }
                    }

                    if (sabuncol > 0) {                                     //列数が増える場合
                        for (int i = 0; i < mData.Count; i++) {
                            for (int j = 0; j < sabuncol; j++) {
                                mData[i].Add(new Cell());
                            }
                        }
                    } else {                                                //列数が減る場合
                        sabuncol *= -1;

                        for (int i = 0; i < mData.Count; i++) {
                            for (int j = 0; j < sabuncol; j++) {
                                int target = mData[i].Count - 1;

                                mData[i].RemoveAt(target);
                            }
                        }
                    }
                } else {
                    // Without datakeep, all old rows are dropped and a new rowcount by colcount
                    // grid of default cells is built.
                    mData.Clear();

                    for (int i = 0; i < rowcount; i++) {
                        List<Cell> cellrow = new List<Cell>();

                        for (int j = 0; j < colcount; j++) {
                            Cell cell = new Cell();

                            cellrow.Add(cell);
                        }

                        mData.Add(cellrow);
                    }
                }
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 行列の指定したセルに値を設定する
        /// </summary>
        /// <param name="rowindex"></param>
        /// <param name="colindex"></param>
        /// <param name="text"></param>
        /// <param name="backgroudcolor"></param>
        /// <param name="fontsize"></param>
        public void SetValueOfCell(int rowindex, int colindex, string text, object backgroudcolor, double fontsize) {
            try {
                if (mData == null) {
                    throw new Exception(Properties.Resource.ERR_LOGICAL);
                }

                // Indices are zero-based; the row is checked against the row count and the column
                // against the first row's width.
                if (rowindex < 0 || rowindex > mData.Count - 1) {
                    throw new Exception(Properties.Resource.ERR_ARGUMENT);
                }

                if (colindex < 0 || colindex > mData[0].Count - 1) {
                    throw new Exception(Properties.Resource.ERR_ARGUMENT);
                }

                // The cell's existing StringBuilder is cleared and refilled instead of being
                // replaced.
                mData[rowindex][colindex].TextOfCell.Clear();
                mData[rowindex][colindex].TextOfCell.Append(text);
                mData[rowindex][colindex].BackGroundOfCell = backgroudcolor;
                mData[rowindex][colindex].FontSizeOfCell = fontsize;
            } catch {
                throw;
            }
        }

        /// <summary>
        /// コンテナ内のデータをExcelファイルに出力する
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="filename"></param>
        public void OutToExcel(string filepath, string filename) {
            try {
                if (mData == null) {
                    throw new Exception(Properties.Resource.ERR_LOGICAL);
                }

                string folderpath = filepath;
                string filen = filename;

                // A null or empty folder falls back to the application's base directory.
                if (string.IsNullOrEmpty(filepath)) {
                    folderpath = AppDomain.CurrentDomain.BaseDirectory;
                }

                if (string.IsNullOrEmpty(filename)) {
                    // The default file name is the current short date in the current culture with
                    // slashes removed, so its form depends on that culture's date format.
                    filen = DateTime.Now.ToShortDateString().Replace("/", string.Empty).Trim();
                }

                SaveFileDialog sfd = new SaveFileDialog() {
                    Title = Properties.Resource.DIALOG_TITLE,
                    InitialDirectory = folderpath,
                    CreatePrompt = true,
                    FileName = filen,
                    OverwritePrompt = true,
                    Filter = Properties.Resource.EXCEL_FILTER
                };

                // ShowDialog returns a nullable bool, and only an explicit true continues;
                // cancelling writes nothing and raises no error.
                var result = sfd.ShowDialog();

                if (result == true) {
                    // セルの内容をExcel出力クラスへ渡し、選択されたファイルへ書き出す
                    using (XML.XmlExcelAccess excel = new XML.XmlExcelAccess()) {
                        // The export object is sized to the grid before any cell is set, and each
                        // cell's text, background and font size go to the same row and column.
                        excel.CreateContainer(mData.Count, mData[0].Count);

                        for (int i = 0; i < mData.Count; i++) {
                            for (int j = 0; j < mData[0].Count; j++) {
                                excel.SetExcelCellData(i, j, mData[i][j].TextOfCell.ToString(), mData[i][j].BackGroundOfCell, mData[i][j].FontSizeOfCell);
                            }
                        }

                        // The chosen full path is split into folder and file name for
                        // WriteExcelFile; the using block disposes the export object after writing
                        // or when an exception occurs.
                        excel.WriteExcelFile(System.IO.Path.GetDirectoryName(sfd.FileName), System.IO.Path.GetFileName(sfd.FileName), null);
                    }
                }
            } catch {
                throw;
            }
        }


        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// 明示的Dispose()メソッド
        /// </summary>
        /// <param name="disposing">trueならマネージド＆アンマネージド、falseならアンマネージド</param>
        protected virtual void Dispose(bool disposing) {
            if (!disposedValue) {
                // Only a call with disposing true clears the row list; the flag is set in either
                // case, so later calls do nothing.
                if (disposing) {
                    if (mData != null) {
                        mData.Clear();
                    }
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// 暗黙的Dispose()メソッド
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
