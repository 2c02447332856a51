/*
 * A button that shows an SVG icon rather than text, so its tooltip names it; focus moves past it
 * and overflow menus take their header from that tooltip.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class SvgButton : Button
{
}
