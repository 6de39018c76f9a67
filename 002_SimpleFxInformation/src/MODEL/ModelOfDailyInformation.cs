namespace SimpleFxInformation.MODEL
{
    /// <summary>
    /// 日別レートの取引情報のModelクラス
    /// </summary>
    internal class ModelOfDailyInformation : ModelOfDailyRate
    {
        #region プロパティ

        /// <summary>
        /// 削除予定のためのチェックOFF ⇒ 削除処理を実行 , ONのままにする ⇒ 何もしない
        /// </summary>
        public bool DeleteFlag { get; set; }

        #endregion

        #region コンストラクトとデストラクタ

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public ModelOfDailyInformation()
        {

        }

        #endregion
    }
}
