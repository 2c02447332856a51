/*
 * Optional title and subtitle for a record field, settable like those of the list summary.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary
{
    public interface IRecordFieldSummary
    {
        ITitleSpec? Title { get; set; }
        ITitleSpec? Subtitle { get; set; }
    }
}
