/*
 * An empty item placed in a scrolling list of form content, which the style and template
 * selectors give a spacer of its own.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class InfiniteScrollSpacer
{
}
