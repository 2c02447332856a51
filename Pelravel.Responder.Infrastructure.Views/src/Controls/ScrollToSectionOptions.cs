/*
 * Immutable options for a section scroll request: which direction to search, how to align the
 * found section (top by default), and whether to focus its first input afterwards.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public struct ScrollToSectionOptions
    {
        public ScrollToSectionOptions(
            ScrollDirection direction,
            ScrollMode scrollMode = ScrollMode.ScrollToTop,
            bool focusFirstInput = false)
        {
            Direction = direction;
            ScrollMode = scrollMode;
            FocusFirstInput = focusFirstInput;
        }

        public ScrollDirection Direction { get; }
        public ScrollMode ScrollMode { get; }
        public bool FocusFirstInput { get; }
    }
}
