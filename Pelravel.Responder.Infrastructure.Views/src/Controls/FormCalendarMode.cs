/*
 * Three calendar views, ordered from month through year to decade.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls {
    public enum FormCalendarMode {
        Month,
        Year,
        Decade
    }
}
