using System.Text;

namespace MyClassLibrary.TOOL {
    class Cell {
        /// <summary>
        /// セルの値
        /// </summary>
        public StringBuilder TextOfCell { get; set; } = null;
        /// <summary>
        /// セルの色
        /// </summary>
        public object BackGroundOfCell { get; set; } = null;
        /// <summary>
        /// セルのフォントサイズ
        /// </summary>
        public double FontSizeOfCell { get; set; } = 0;
        /// <summary>
        /// Leaves the background null and the font size 0, so a default cell carries text only; the
        /// empty builder keeps TextOfCell non-null for appending.
        /// </summary>
        public Cell() {
            TextOfCell = new StringBuilder();
        }
        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="text">セルの値</param>
        /// <param name="background">セルの色</param>
        /// <param name="fontsize">セルのフォントサイズ</param>
        public Cell(StringBuilder text, object background, double fontsize) {
            // Stores the caller's builder rather than a copy, so later edits through either
            // reference change this cell's text.
            TextOfCell = text;
            BackGroundOfCell = background;
            FontSizeOfCell = fontsize;
        }
    }
}
