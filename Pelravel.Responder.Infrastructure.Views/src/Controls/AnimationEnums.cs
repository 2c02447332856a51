/*
 * Small enumerations controls use to choose scroll direction, scroll mode, animation direction and
 * bullet side, plus a three-state scroll type that starts Undetermined.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls {
    internal enum ScrollType {
        Undetermined = 0,
        Parent = 1,
        Child = 2
    }

    public enum AnimationDirection {
        Up,
        Down,
        Left,
        Right
    }

    public enum ScrollDirection {
        Down,
        Up
    }

    public enum ScrollMode {
        ScrollToTop,
        ScrollIntoView
    }

    /// <summary>
    /// Disabled is zero, so the default value of this enum turns scrolling to the selected item
    /// off.
    /// </summary>
    public enum ScrollToSelectedMode {
        Disabled = 0,

        /// <summary>
        /// 滚动选中项到 ScrollViewer 的可视区域, 效果等同于 BringIntoView
        /// </summary>
        IntoView,

        /// <summary>
        /// 滚动选中项到 ScrollViewer 的顶部
        /// </summary>
        TopOfView,
    }

    public enum BulletPosition {
        Left,
        Right
    }
}
