/*
 * Alert priority levels, with Administrative as a separate fourth value.
 */
namespace Pelravel.Responder.App.Services.Bolo.Models
{
    public enum BoloPriority
    {
        Low,
        Medium,
        High,
        Administrative
    }
}
