/*
 * Names adding and removing an item, each with a verb as its Description.
 */
using System.ComponentModel;

namespace Pelravel.Responder.App.Services.Internal.Records.Logging
{
    public enum NoteOperationType
    {
        [Description("add")]
        AddItem,
        [Description("remove")]
        RemoveItem,
    }
}
