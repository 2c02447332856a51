/*
 * Three display layouts: Full, Master and Details.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Responsive
{
    public enum DisplayType
    {
        Full,
        Master,
        Details
    }
}
