/*
 * Three background levels for read-only search fields; Level0 is the default.
 */
namespace Pelravel.Responder.App.ViewModels.Search.Searching.Fields;

public enum ReadonlyFieldBackgroundLevel
{
    Level0,
    Level1,
    Level2,
}
