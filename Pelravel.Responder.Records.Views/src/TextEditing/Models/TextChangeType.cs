namespace Pelravel.Responder.Records.Views.TextEditing.Models
{
    /// <summary>
    /// テキスト変更の種別を表します。
    /// </summary>
    public enum TextChangeType
    {
        /// <summary>
        /// テキストが挿入されたことを表します。
        /// </summary>
        Insert,
        /// <summary>
        /// テキストが削除されたことを表します。
        /// </summary>
        Remove,
        /// <summary>
        /// テキスト全体がリセットされたことを表します。
        /// </summary>
        Reset,
    }
}
