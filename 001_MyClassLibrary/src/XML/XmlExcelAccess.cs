/*
 * Builds an in-memory grid of cell data and writes it out as a single-sheet .xlsx workbook through
 * the Open XML SDK. CreateContainer sizes the grid first. It can keep the existing cells while it
 * grows or shrinks the grid. SetExcelCellData then fills single cells with text, a background
 * value and a font size. WriteExcelFile walks the grid row by row, creating each worksheet cell
 * through InsertCellInWorksheet and giving every cell its own font and cell format; mCellsData is
 * the only state these calls share, Clone hands the same grid to the new instance and Dispose
 * empties it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace MyClassLibrary.XML
{
    /// <summary>
    /// OpenXMLを用いたエクセル出力クラス
    /// </summary>
    public class XmlExcelAccess : IDisposable
    {
        /// <summary>
        /// Grid indexed [row][column], null until CreateContainer runs; bounds checks and the
        /// writer read only the width of row 0, and CreateContainer resizes all rows together so
        /// they share that width.
        /// </summary>
        private List<List<ExcelData>> mCellsData = null;
        /// <summary>
        /// Set by the first Dispose(bool) call so that later calls do nothing.
        /// </summary>
        private bool disposedValue = false; // 重複する呼び出しを検出するには

        //------------------------------------------------------------

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public XmlExcelAccess()
        {

        }

        /// <summary>
        /// プライベートコンストラクタ
        /// クローン用
        /// </summary>
        /// <param name="cellsdata"></param>
        private XmlExcelAccess(List<List<ExcelData>> cellsdata)
        {
            // Stores the list reference as given, so the clone and its source work on one and the
            // same grid.
            mCellsData = cellsdata;

            return;
        }

        //------------------------------------------------------------

        /// <summary>
        /// Xmlアクセスクラスクローン作成取得
        /// </summary>
        /// <returns></returns>
        public XmlExcelAccess Clone()
        {
            // Any cell set or container rebuilt through either instance shows in the other, and
            // disposing either one clears the rows for both.
            return new XmlExcelAccess(this.mCellsData);
        }

        // このコードは、破棄可能なパターンを正しく実装できるように追加されました。
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only the explicit Dispose path empties the grid; with disposing false just the
                // flag is set.
                if (disposing)
                {
                    if (mCellsData != null) mCellsData.Clear();
                }

                disposedValue = true;
            }

            return;
        }

        // このコードは、破棄可能なパターンを正しく実装できるように追加されました。
        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを上の Dispose(bool disposing) に記述します。
            Dispose(true);
            GC.SuppressFinalize(this);

            return;
        }

        //------------------------------------------------------------

        /// <summary>
        /// データの保持領域を作成する
        /// </summary>
        public void CreateContainer(int rowcount, int colcount, bool datakeep = false)
        {
            try
            {
                // Both sizes must be at least 1; zero or negative values throw before the grid is
                // touched, so the previous contents stay as they were.
                if (rowcount < 1) throw new Exception(Properties.Resource.ERR_ARGUMENT);
                if (colcount < 1) throw new Exception(Properties.Resource.ERR_ARGUMENT);

                // The first call creates the list and later calls reuse it, which is how datakeep
                // can reach cells set earlier.
                if (mCellsData == null) mCellsData = new List<List<ExcelData>>();

                // データをキープして一部の領域を更新する場合
                if (datakeep == true)
                {
                    int diffrow = 0;  // 行数の差
                    int diffcol = 0;  // 列数の差

                    // データが無ければ
                    if (mCellsData.Count == 0)
                    {
                        // With an empty grid both differences are the full requested size, so
                        // every row and column below is added as new.
                        diffrow = rowcount;
                        diffcol = colcount;
                    }
                    else
                    {
                        // Positive differences grow the grid and negative ones shrink it; the
                        // current width is read from row 0 only.
                        diffrow = rowcount - mCellsData.Count;
                        diffcol = colcount - mCellsData[0].Count;
                    }

                    // 行数が多い場合は追加
                    if (diffrow > 0)
                    {
                        for (int cnt = 0; cnt < diffrow; cnt++)
                        {
                            List<ExcelData> newline = new List<ExcelData>();
                            // colcount - diffcol equals the old width (0 for an empty grid), so
                            // new rows start as wide as existing ones and the column step below
                            // widens every row at once. Example: keeping a 3x2 grid and asking for
                            // 5x4 gives diffrow 2 and diffcol 2; two rows of 2 cells are added,
                            // then each of the 5 rows gets 2 more cells.
                            for (int colcnt = 0; colcnt < colcount - diffcol; colcnt++)
                            {
                                ExcelData data = new ExcelData();
                                newline.Add(data);
                            }
                            mCellsData.Add(newline);
                        }
                    }
                    // 行数が少なければ削る
                    else
                    {
                        // A zero difference also lands here and removes nothing; rows go from the
                        // end, so cells in the kept top-left area keep their positions.
                        diffrow = diffrow * -1;
                        for(int cnt=0; cnt<diffrow; cnt++)
                        {
                            // 最終行を取得して削る
                            int lastline = mCellsData.Count - 1;
                            mCellsData.RemoveAt(lastline);
                        }
                    }

                    // 行数ごとの処理
                    if (diffcol > 0)
                    {
                        // 不足している列数分だけ追加
                        for (int linecnt = 0; linecnt < mCellsData.Count; linecnt++)
                        {
                            // 列数になるまで追加
                            for (int colcnt = 0; colcnt < diffcol; colcnt++)
                            {
                                // New cells go on the right end of each row, leaving existing
                                // values at their indices.
                                mCellsData[linecnt].Add(new ExcelData());
                            }
                        }
                    }
                    // 列数が少なければ削る
                    else
                    {
                        // Example: shrinking 3x2 to 2x1 first drops the last row above, then here
                        // the last cell of each of the 2 remaining rows.
                        diffcol = diffcol * -1;
                        for (int linecnt = 0; linecnt < mCellsData.Count; linecnt++)
                        {
                            for (int colcnt = 0; colcnt < diffcol; colcnt++)
                            {
                                // 最終列を取得して削る
                                int lastcol = mCellsData[linecnt].Count - 1;
                                mCellsData[linecnt].RemoveAt(lastcol);
                            }
                        }
                    }

                }
                // データの保持を行わない場合
                else
                {
                    // Without datakeep every old cell is discarded and the grid is rebuilt at
                    // exactly rowcount by colcount with fresh ExcelData objects.
                    mCellsData.Clear();
                    // 行数ごとの処理
                    for (int linecnt = 0; linecnt < rowcount; linecnt++)
                    {
                        List<ExcelData> newline = new List<ExcelData>();
                        // 列数になるまで追加
                        for (int colcnt = 0; colcnt < colcount; colcnt++)
                        {
                            ExcelData data = new ExcelData();
                            newline.Add(data);
                        }
                        mCellsData.Add(newline);
                    }
                }
            }
            catch
            {
                // The exception is rethrown unchanged, keeping its original stack; the other
                // methods do the same.
                throw;
            }

            return;
        }

        /// <summary>
        /// セルの値を設定する
        /// </summary>
        /// <param name="rowindex"></param>
        /// <param name="columnindex"></param>
        /// <param name="text"></param>
        public void SetExcelCellData(int rowindex, int columnindex, string text, object background, double fontsize)
        {
            try
            {
                // Calling before CreateContainer is reported as a logic error rather than an
                // argument error.
                if (mCellsData == null) throw new Exception(Properties.Resource.ERR_LOGICAL);

                // Indices are zero-based: the row must be below the row count and the column below
                // the width of row 0.
                if (rowindex < 0 || rowindex > mCellsData.Count - 1) throw new Exception(Properties.Resource.ERR_ARGUMENT);
                if (columnindex < 0 || columnindex > mCellsData[0].Count - 1) throw new Exception(Properties.Resource.ERR_ARGUMENT);

                // The old value is cleared first so the new text replaces it instead of being
                // added to it.
                mCellsData[rowindex][columnindex].ValueOfCell.Clear();
                mCellsData[rowindex][columnindex].ValueOfCell.Append(text);
                // The background value is stored as given; WriteExcelFile picks a cell's fill from
                // its row number.
                mCellsData[rowindex][columnindex].BackGroudColorOfCell = background;
                mCellsData[rowindex][columnindex].FontSizeOfCell = fontsize;
            }
            catch
            {
                throw;
            }

            return;
        }

        /// <summary>
        /// ワークシートのセルを回り、内容を設定する
        /// </summary>
        /// <param name="fullpath"></param>
        /// <param name="filename"></param>
        /// <param name="sheetname"></param>
        public void WriteExcelFile(string fullpath, string filename, string sheetname)
        {
            try
            {
                // A grid never created, or with no rows or no columns, stops the write before any
                // file is created.
                if (mCellsData == null) throw new Exception(Properties.Resource.ERR_ARGUMENT);
                if (mCellsData.Count == 0) throw new Exception(Properties.Resource.ERR_DATA_EMPTY);
                if (mCellsData[0].Count == 0) throw new Exception(Properties.Resource.ERR_DATA_EMPTY);

                // 指定がなければ同じフォルダへ作成する
                string path = fullpath;
                // Null or empty arguments fall back to defaults: the application's base directory,
                // then resource names for the file and the sheet.
                if (string.IsNullOrEmpty(path)) path = AppDomain.CurrentDomain.BaseDirectory;

                // 指定がなければデフォルト名
                string file = filename;
                if (string.IsNullOrEmpty(file)) file = Properties.Resource.EXCEL_DEFAULT;

                // 指定がなければデフォルト名
                string sheet = sheetname;
                if (string.IsNullOrEmpty(sheet)) sheet = Properties.Resource.EXCEL_SHEEET;

                // Directory and file name are joined with '/'; the using block closes the package
                // when it ends, also when an exception leaves it.
                using (SpreadsheetDocument spreadsheetDocument = SpreadsheetDocument.Create(
                    $"{path}/{file}", SpreadsheetDocumentType.Workbook))
                {
                    // ワークブックパートの作成
                    WorkbookPart workbookPart = spreadsheetDocument.AddWorkbookPart();
                    workbookPart.Workbook = new Workbook();

                    // ワークブックパートにワークシートパートを追加
                    WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    // The sheet starts with an empty SheetData; InsertCellInWorksheet adds the
                    // rows and cells to it.
                    worksheetPart.Worksheet = new Worksheet(new SheetData());

                    // ワークブックにシートを追加する
                    Sheets sheets = spreadsheetDocument.WorkbookPart.Workbook.
                        AppendChild(new Sheets());
                    // The sheet entry links to the worksheet part by its relationship id; it is
                    // the workbook's only sheet, hence SheetId 1.
                    Sheet sheet1 = new Sheet()
                    {
                        Id = spreadsheetDocument.WorkbookPart.GetIdOfPart(worksheetPart),
                        SheetId = 1,
                        Name = sheet
                    };
                    sheets.Append(sheet1);

                    // 行の幅と列の幅のプロパティを設定
                    worksheetPart.Worksheet.SheetFormatProperties =
                        new SheetFormatProperties()
                        {
                            // 20文字幅に１文字分の余白加算で21分！
                            DefaultColumnWidth = DoubleValue.FromDouble(20),
                            // 13.5pt
                            DefaultRowHeight = DoubleValue.FromDouble(13.5)
                        };

                    // Create the Excel Stylesheet.
                    WorkbookStylesPart wbStylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();
                    // Create the Stylesheet.
                    wbStylesPart.Stylesheet = new Stylesheet();
                    // Font 0 is the default Arial 11; the loop below appends one more font per
                    // written cell after it.
                    wbStylesPart.Stylesheet.Fonts = new Fonts();
                    wbStylesPart.Stylesheet.Fonts.Count = 1;
                    wbStylesPart.Stylesheet.Fonts.AppendChild(new Font
                    {
                        FontName = new FontName() { Val = DocumentFormat.OpenXml.StringValue.FromString("Arial") },
                        FontSize = new FontSize() { Val = DocumentFormat.OpenXml.DoubleValue.FromDouble(11) },
                    });
                    // Fill 0 has no pattern and fill 1, appended next, a gray125 pattern; cell
                    // formats choose between them by row parity.
                    wbStylesPart.Stylesheet.Fills = new Fills();
                    wbStylesPart.Stylesheet.Fills.Count = 1;
                    wbStylesPart.Stylesheet.Fills.AppendChild(
                        new Fill()
                        {
                            PatternFill = new PatternFill()
                            {
                                PatternType = PatternValues.None
                            }
                        });
                    // The Count attribute is kept in step by hand with the two fills.
                    wbStylesPart.Stylesheet.Fills.Count = 2;
                    wbStylesPart.Stylesheet.Fills.AppendChild(
                        new Fill()
                        {
                            PatternFill = new PatternFill()
                            {
                                PatternType = PatternValues.Gray125
                            }
                        });
                    // Border 0 is empty and border 1, appended below, has thin lines on all four
                    // sides; every written cell uses border 1.
                    wbStylesPart.Stylesheet.Borders = new Borders();
                    wbStylesPart.Stylesheet.Borders.Count = 1;
                    wbStylesPart.Stylesheet.Borders.AppendChild(new Border());
                    Border border = new Border()
                    {
                        TopBorder = new TopBorder()
                        {
                            Style = BorderStyleValues.Thin
                        },
                        BottomBorder = new BottomBorder()
                        {
                            Style = BorderStyleValues.Thin
                        },
                        LeftBorder = new LeftBorder()
                        {
                            Style = BorderStyleValues.Thin
                        },
                        RightBorder = new RightBorder()
                        {
                            Style = BorderStyleValues.Thin
                        },
                    };
                    wbStylesPart.Stylesheet.Borders.Count = 2;
                    wbStylesPart.Stylesheet.Borders.AppendChild(border);
                    // The single default style format here is what FormatId 0 in each cell format
                    // refers to.
                    wbStylesPart.Stylesheet.CellStyleFormats = new CellStyleFormats();
                    wbStylesPart.Stylesheet.CellStyleFormats.Count = 1;
                    wbStylesPart.Stylesheet.CellStyleFormats.AppendChild(new CellFormat());

                    // CellFormats starts with one default format at index 0, so written cells
                    // begin at index 1; Count() is the LINQ count of child elements, which the
                    // Count attribute is then set to.
                    wbStylesPart.Stylesheet.CellFormats = new CellFormats();
                    wbStylesPart.Stylesheet.CellFormats.AppendChild(new CellFormat());
                    wbStylesPart.Stylesheet.CellFormats.Count =
                        (uint)wbStylesPart.Stylesheet.CellFormats.Count();

                    // https://docs.microsoft.com/ja-jp/office/open-xml/how-to-apply-cell-formatting-to-data-using-the-sdk
                    // ワークシート内のすべてのセルを回り、外観を作成する
                    for (int linecnt = 0; linecnt < mCellsData.Count; linecnt++)
                    {
                        // Columns are bounded by the width of row 0, matching how CreateContainer
                        // keeps every row at one width.
                        for (int column = 0; column < mCellsData[0].Count; column++)
                        {
                            string columnName = string.Empty;
                            // Turns the zero-based column into letters in bijective base 26: 0
                            // gives 'A' and 25 gives 'Z'; 26 gives 'A', then 26/26-1 = 0 prepends
                            // another 'A' for 'AA'; 701 gives 'Z', then 25 gives 'Z' again, so
                            // 'ZZ'.
                            var dividend = column;
                            // A～で始まるので-1 ^^;
                            while (true)
                            {
                                // https://www.asciitable.com/
                                columnName = Convert.ToChar(dividend % 26 + 65).ToString() + columnName;
                                var nextdividend = dividend / 26 - 1;
                                // -1 means no higher letter is left; subtracting 1 at each step is
                                // what lets 'A' stand for the first value at every position.
                                if (nextdividend == -1) break;
                                dividend = nextdividend;
                            }

                            // Sheet rows are one-based, hence linecnt + 1.
                            Cell currentCell = InsertCellInWorksheet(columnName, (uint)(linecnt + 1), worksheetPart);
                            currentCell.CellValue = new CellValue(mCellsData[linecnt][column].ValueOfCell.ToString());
                            // Every value is written as a plain string cell, whatever its text
                            // holds.
                            currentCell.DataType = new EnumValue<CellValues>(CellValues.String);

                            // フォント情報を作成する
                            var headerFont1 = new Font()
                            {
                                FontName = new FontName() { Val = DocumentFormat.OpenXml.StringValue.FromString("Arial") },
                                FontSize = new FontSize() { Val = DocumentFormat.OpenXml.DoubleValue.FromDouble(mCellsData[linecnt][column].FontSizeOfCell) },
                            };
                            // Each cell adds its own font entry, so the font list grows by one per
                            // cell even where sizes repeat.
                            wbStylesPart.Stylesheet.Fonts.AppendChild(headerFont1);
                            // Fonts.Count is the count attribute, not LINQ: it starts at 1, the
                            // first cell sets it to 2, and FontId below, Count - 1 = 1, is the
                            // font just appended.
                            wbStylesPart.Stylesheet.Fonts.Count = (uint)wbStylesPart.Stylesheet.Fonts.Count + 1;

                            // Zero-based even rows (sheet rows 1, 3, ...) get fill 0 and odd ones
                            // fill 1.
                            int backcolorIndex = linecnt % 2;

                            // The count taken before the append is the index this format will have
                            // in CellFormats, and the cell's StyleIndex below is that value. The
                            // default format at index 0 means the first cell gets index 1. FormatId
                            // points into CellStyleFormats, which holds one entry.
                            uint styleIndex = (uint)wbStylesPart.Stylesheet.CellFormats.Count();
                            CellFormat header1 = new CellFormat()
                            {
                                FormatId = 0,
                                FontId = (uint)wbStylesPart.Stylesheet.Fonts.Count - 1,
                                ApplyFont = DocumentFormat.OpenXml.BooleanValue.FromBoolean(true),
                                BorderId = 1,
                                ApplyBorder = DocumentFormat.OpenXml.BooleanValue.FromBoolean(true),
                                FillId = (uint)backcolorIndex,
                                ApplyFill = DocumentFormat.OpenXml.BooleanValue.FromBoolean(true),
                            };
                            // Count is refreshed from the children after every append, so the next
                            // styleIndex is again the next free position.
                            wbStylesPart.Stylesheet.CellFormats.AppendChild(header1);
                            wbStylesPart.Stylesheet.CellFormats.Count =
                                (uint)wbStylesPart.Stylesheet.CellFormats.Count();

                            currentCell.StyleIndex = UInt32Value.FromUInt32(styleIndex);
                        }

                        // スタイルシートを出力する
                        wbStylesPart.Stylesheet.Save();
                    }
                }
            }
            catch
            {
                throw;
            }

            return;
        }

        /// <summary>
        /// Returns the cell at columnName and rowindex, creating the row or cell if absent; a
        /// missing row is appended after the existing ones, so rows stay in order only when they
        /// are requested in increasing order, as WriteExcelFile does.
        /// </summary>
        private Cell InsertCellInWorksheet(string columnName, uint rowindex, WorksheetPart worksheetPart)
        {
            Worksheet worksheet = worksheetPart.Worksheet;
            SheetData sheetData = worksheet.GetFirstChild<SheetData>();
            // For example column "B" and row 3 give "B3".
            string cellReference = columnName + rowindex;

            // If the worksheet does not contain a row with the specified row index, insert one.
            Row row;
            // RowIndex is compared with the uint through its implicit conversion; when the row
            // exists, the rows are searched twice.
            if (sheetData.Elements<Row>().Where(r => r.RowIndex == rowindex).FirstOrDefault() != null)
            {
                row = sheetData.Elements<Row>().Where(r => r.RowIndex == rowindex).First();
            }
            else
            {
                row = new Row() { RowIndex = rowindex };
                sheetData.Append(row);
            }

            // If there is not a cell with the specified column name, insert one.  
            if (row.Elements<Cell>().Where(c => c.CellReference.Value == columnName + rowindex).Count() > 0)
            {
                // An existing cell is returned as it is; the caller then overwrites its value and
                // style.
                return row.Elements<Cell>().Where(c => c.CellReference.Value == cellReference).First();
            }
            else
            {
                // Cells must be in sequential order according to CellReference. 
                // Determine where to insert the new cell.
                Cell refCell = null;
                // Example: with A1, B1 and AA1 in the row, inserting C1 passes A1 and B1 as
                // ordinally smaller and stops at AA1, so C1 lands between B1 and AA1;
                // WriteExcelFile fills columns left to right, so there refCell is null and cells
                // are appended.
                foreach (Cell cell in row.Elements<Cell>())
                {
                    // The new cell goes before the first cell that stands after it in column order:
                    // in one row a longer reference has a later column ("AA1" after "Z1"), and an
                    // equally long one compares as ordinal text. When none does, refCell stays null
                    // and InsertBefore places the new cell after the existing ones.
                    if (cell.CellReference.Value.Length > cellReference.Length ||
                        (cell.CellReference.Value.Length == cellReference.Length &&
                         string.CompareOrdinal(cell.CellReference.Value, cellReference) > 0))
                    {
                        refCell = cell;
                        break;
                    }
                }

                Cell newCell = new Cell() { CellReference = cellReference };
                row.InsertBefore(newCell, refCell);

                // The worksheet part is saved after each newly inserted cell.
                worksheet.Save();
                return newCell;
            }
        }
    }
}
