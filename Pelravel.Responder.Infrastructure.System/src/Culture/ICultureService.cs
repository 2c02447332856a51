/*
 * Contract for setting up the application culture, reading it, and announcing when it changes.
 */
using System.Globalization;

namespace Pelravel.Responder.Infrastructure.System.Culture;

public interface ICultureService
{
    void SetUpCulture();
    event EventHandler? CultureChanged;
    CultureInfo GetCurrentCulture();
    string? GetCurrentCultureName();
}
