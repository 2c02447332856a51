using System.Windows;
using System.Windows.Media;

namespace Pelravel.Responder.Records.Views.TextEditing.Visuals
{
    /// <summary>
    /// テキスト行の描画とテキスト座標管理を行うビジュアルです。
    /// </summary>
    public interface ITextLineVisual
    {
        /// <summary>
        /// テキストの開始位置を取得します。
        /// </summary>
        public int StartOffset { get; }
        /// <summary>
        /// テキストの終了位置を取得します。
        /// </summary>
        public int EndOffset { get; }
        /// <summary>
        /// テキストの描画領域を取得します。
        /// </summary>
        public Rect Bounds { get; }
        /// <summary>
        /// テキストの文字数を取得します。
        /// </summary>
        public int Length { get; }

        /// <summary>
        /// 指定した範囲にハイライトする領域を返します。
        /// </summary>
        /// <param name="start">開始位置</param>
        /// <param name="end">終了位置</param>
        /// <returns>幾何図形（Geometry）</returns>
        public Geometry GetHighlightBounds(int start, int end);
        /// <summary>
        /// 指定したインデックスのキャレット位置を返します。
        /// </summary>
        /// <param name="offset">位置</param>
        /// <returns>キャレットが描画されている領域</returns>
        public Rect GetCaretPosition(int offset);

        /// <summary>
        /// 指定した位置に最も近いキャレット位置のインデックスを返します。
        /// </summary>
        /// <param name="position">座標</param>
        /// <returns>オフセットインデックス</returns>
        public int GetOffsetFromPosition(Point position);
        /// <summary>
        /// テキストを描画します。
        /// </summary>
        /// <param name="dc">描画に使用するDrawingContext</param>
        /// <param name="origin">描画の基準点</param>
        public void Draw(DrawingContext dc, Point origin);
        /// <summary>
        /// ビジュアル要素をクリーンアップします。
        /// </summary>
        public void Cleanup();
    }
}
