/*
 * Lists alert levels; because High is declared before Low, the numeric order does not rank
 * severity.
 */
namespace Pelravel.Responder.Search.Services.Models;

public enum SearchAlertLevel
{
   None,
   High,
   Low
}
