/*
 * Tests that write a workbook with XmlExcelAccess and check it with the Open XML SDK, and tests of
 * the DataContainer grid behind it. Write fills a rows×columns grid, writes it to book.xlsx in a
 * per-test temporary folder and returns the path. The tests then open that file read-only and
 * check its validity, sheet name, cell references, cell text and the font size reached through the
 * style indexes. The grid tests check that set and create reject sizes out of range and that Clone
 * gives a copy with its own cells.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Validation;
using Xunit;
using MyClassLibrary.XML;
using Grid = MyClassLibrary.TOOL.DataContainer;

namespace Tests
{
    /// <summary>
    /// xUnit calls Dispose after each test, which removes the folder this test wrote into.
    /// </summary>
    public class ExcelTests : IDisposable
    {
        private readonly TempFolder mFolder = new TempFolder();

        public void Dispose() => mFolder.Dispose();

        /// <summary>
        /// Cell (r, c) gets the text "r{r}c{c}" and font size 10 + c; for example Write(3, 4) puts
        /// "r2c3" at size 13 into the last cell, D3. The file is named book.xlsx and its sheet is
        /// named data.
        /// </summary>
        private string Write(int rows, int columns)
        {
            using (var excel = new XmlExcelAccess())
            {
                excel.CreateContainer(rows, columns);
                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < columns; c++)
                    {
                        excel.SetExcelCellData(r, c, $"r{r}c{c}", null, 10 + c);
                    }
                }
                excel.WriteExcelFile(mFolder.Path, "book.xlsx", "data");
            }
            return Path.Combine(mFolder.Path, "book.xlsx");
        }

        [Fact]
        public void GridIsWrittenAsAValidWorkbook()
        {
            using (var doc = SpreadsheetDocument.Open(Write(3, 4), false))
            {
                // An empty list from the validator means the package conforms to the schema the
                // SDK checks against.
                Assert.Empty(new OpenXmlValidator().Validate(doc));

                var workbook = doc.WorkbookPart;
                Assert.Equal("data", workbook.Workbook.Descendants<Sheet>().Single().Name.Value);
                var fonts = workbook.WorkbookStylesPart.Stylesheet.Fonts.Elements<Font>().ToList();
                var formats = workbook.WorkbookStylesPart.Stylesheet.CellFormats.Elements<CellFormat>().ToList();
                var rows = workbook.WorksheetParts.Single().Worksheet.Descendants<Row>().ToList();
                Assert.Equal(3, rows.Count);
                for (int r = 0; r < 3; r++)
                {
                    var cells = rows[r].Elements<Cell>().ToList();
                    // Each row holds its cells in order A..D, and each reference carries the
                    // 1-based row number, so grid row 0 becomes A1 to D1.
                    Assert.Equal(new[] { "A", "B", "C", "D" }.Select(c => c + (r + 1)), cells.Select(c => c.CellReference.Value));
                    for (int c = 0; c < 4; c++)
                    {
                        Assert.Equal($"r{r}c{c}", cells[c].CellValue.Text);
                        // A cell's StyleIndex points into CellFormats, and that format's FontId
                        // points into Fonts. Following both steps has to lead to size 10 + c, so
                        // every column needs its own format.
                        var format = formats[(int)cells[c].StyleIndex.Value];
                        Assert.Equal(10 + c, fonts[(int)format.FontId.Value].FontSize.Val.Value);
                    }
                }
            }
        }

        [Fact]
        public void WideRowStandsInColumnOrder()
        {
            using (var doc = SpreadsheetDocument.Open(Write(1, 30), false))
            {
                var cells = doc.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Cell>().ToList();
                Assert.Equal(Enumerable.Range(0, 30).Select(c => $"r0c{c}"), cells.Select(c => c.CellValue.Text));
                // Columns 25 to 28 (indexes 24 to 27) cross from single letters to two letters: Y,
                // Z, then AA, AB. Sorting the references as text would place AA1 before B1, so
                // this also checks that the cells are stored in column order.
                Assert.Equal(new[] { "Y1", "Z1", "AA1", "AB1" }, cells.Skip(24).Take(4).Select(c => c.CellReference.Value));
            }
        }

        private static string TextOfCell(Grid grid, int row, int column)
        {
            // mData holds one list per row, and each row holds one cell object per column; each
            // cell object has a TextOfCell property.
            var data = (IList)typeof(Grid).GetField("mData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid);
            object cell = ((IList)data[row])[column];
            return cell.GetType().GetProperty("TextOfCell").GetValue(cell).ToString();
        }

        [Fact]
        public void GridKeepsItsSizeRules()
        {
            var grid = new Grid();
            // Setting a cell before any container exists throws, and so does creating a container
            // with zero rows or zero columns. Assert.Throws needs exactly System.Exception, not a
            // subclass.
            Assert.Throws<Exception>(() => grid.SetValueOfCell(0, 0, "x", null, 11));
            Assert.Throws<Exception>(() => grid.CreateContainer(0, 1));
            Assert.Throws<Exception>(() => grid.CreateContainer(1, 0));

            // On a 3×4 grid the last valid cell is (2, 3). Row 3, column 4 and a negative row are
            // all rejected.
            grid.CreateContainer(3, 4, true);
            grid.SetValueOfCell(2, 3, "x", null, 11);
            Assert.Throws<Exception>(() => grid.SetValueOfCell(3, 0, "x", null, 11));
            Assert.Throws<Exception>(() => grid.SetValueOfCell(0, 4, "x", null, 11));
            Assert.Throws<Exception>(() => grid.SetValueOfCell(-1, 0, "x", null, 11));

            // Creating the container again resizes it: on the 5×2 grid, column 2 is now out of
            // range although it was valid on the 3×4 grid.
            grid.CreateContainer(5, 2, true);
            grid.SetValueOfCell(4, 1, "x", null, 11);
            Assert.Throws<Exception>(() => grid.SetValueOfCell(0, 2, "x", null, 11));

            // The overload with two arguments resizes as well, so row 2 is out of range on a 2×6
            // grid.
            grid.CreateContainer(2, 6);
            grid.SetValueOfCell(1, 5, "x", null, 11);
            Assert.Throws<Exception>(() => grid.SetValueOfCell(2, 0, "x", null, 11));

            // The copy has the same size, and its cells are its own; the grid has no reader of
            // its cells, so their text is read through reflection.
            var copy = grid.Clone();
            copy.SetValueOfCell(1, 5, "y", null, 11);
            // The copy has the grid's 2×6 bounds.
            Assert.Throws<Exception>(() => copy.SetValueOfCell(2, 0, "x", null, 11));
            Assert.Equal("x", TextOfCell(grid, 1, 5));
            Assert.Equal("y", TextOfCell(copy, 1, 5));
        }
    }
}
