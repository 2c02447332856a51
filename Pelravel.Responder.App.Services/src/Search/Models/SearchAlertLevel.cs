/*
 * Lists alert levels using default enum values, so None is 0, High is 1 and Low is 2.
 */
namespace Pelravel.Responder.App.Services.Search.Models;

public enum SearchAlertLevel
{
    None,
    High,
    Low,
}
