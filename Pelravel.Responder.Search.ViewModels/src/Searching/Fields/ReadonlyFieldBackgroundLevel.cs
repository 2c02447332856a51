/*
 * Three background levels a read-only field can take, Level0 through Level2.
 */
namespace Pelravel.Responder.Search.ViewModels.Searching.Fields;

public enum ReadonlyFieldBackgroundLevel
{
    Level0,
    Level1,
    Level2
}
