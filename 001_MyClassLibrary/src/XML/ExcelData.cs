using System.Text;

namespace MyClassLibrary.XML
{

    /// <summary>
    /// EXCELの１セル情報を保持する為の構造体
    /// </summary>
    internal class ExcelData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExcelData() { ValueOfCell = new StringBuilder(); }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="value">StringBuilderオブジェクトを指定する</param>
        /// <param name="background">Colorオブジェクトを指定する</param>
        /// <param name="fontsize">文字の大きさを指定する</param>
        private ExcelData(StringBuilder value, object background, double fontsize)
        {
            // The private constructor exists only for Clone and takes values as given, without
            // copying.
            ValueOfCell = value;
            BackGroudColorOfCell = background;
            FontSizeOfCell = fontsize;
        }

        /// <summary>
        /// 文字列プロパティ
        /// </summary>
        public StringBuilder ValueOfCell { get; set; } = null;

        /// <summary>
        /// セル背景色を保持する
        /// </summary>
        public object BackGroudColorOfCell { get; set; } = null;

        /// <summary>
        /// フォントサイズを保持する
        /// 初期値は備考欄のサイズ「１４」に設定
        /// </summary>
        public double FontSizeOfCell { get; set; } = 14;

        /// <summary>
        /// クローンクラスを生成して返却する
        /// </summary>
        /// <returns>クローンしたオブジェクトを返す</returns>
        public ExcelData Clone()
        {
            // The clone shares the same StringBuilder and colour object with the original, so
            // editing the cell text through either changes both; only the font size is
            // independent.
            return new ExcelData(this.ValueOfCell, this.BackGroudColorOfCell, this.FontSizeOfCell);
        }
    }
}
