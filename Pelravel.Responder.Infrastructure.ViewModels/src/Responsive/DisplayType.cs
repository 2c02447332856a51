/*
 * Layout modes for a master/detail screen; Full is 0 and therefore the default.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Responsive;
public enum DisplayType
{
    Full = 0,   // Single Master OR Single Detail 
    Master = 1, // Only Master
    Details = 2, // Only Details

    // The same modes under the names the views use.
    Both = Full,
    Normal = Full,
    MasterOnly = Master,
    Detail = Details,
    MasterAndContent = Details,

    // How a detail bar navigates back (ResponsiveNavigationExtensions).
    MasterDetailDisplay = 3,
    Split = 4,
    InlinePaging = 5
}
