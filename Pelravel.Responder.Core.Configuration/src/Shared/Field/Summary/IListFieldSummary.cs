/*
 * Optional title and subtitle specs for list items; unlike most specs here, both are settable.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary
{
    public interface IListFieldSummary
    {
        ITitleSpec? ItemTitleSpec { get; set; }
        ITitleSpec? ItemSubtitle { get; set; }
    }
}
