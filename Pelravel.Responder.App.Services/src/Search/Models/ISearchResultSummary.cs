/*
 * Gives the short form of a result: a title field, subtitle fields and further fields, all of them
 * primitive form fields.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.App.Services.Search.Models;

public interface ISearchResultSummary
{
    IPrimitiveField Title { get; }
    IReadOnlyCollection<IPrimitiveField> Subtitles { get; }
    IReadOnlyCollection<IPrimitiveField> Fields { get; }
}
