/*
 * Names three kinds of text change: inserting, removing, and resetting the whole text.
 */
namespace Pelravel.Responder.App.Views.Records.TextEditing.Models;

public enum TextChangeType
{
    Insert,
    Remove,
    Reset
}
