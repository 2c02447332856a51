namespace Pelravel.Responder.Records.Views.TextEditing
{
    /// <summary>
    /// 方向列挙型
    /// </summary>
    public enum VerticalDirection
    {
        /// <summary>
        /// 上方向
        /// </summary>
        UP = -1,
        /// <summary>
        /// 下方向
        /// </summary>
        DOWN = 1
    }
}
