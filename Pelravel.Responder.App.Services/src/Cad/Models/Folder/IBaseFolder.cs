/*
 * Holds a folder's searches, notes and forms in DynamicData source caches keyed by string, so
 * callers can edit them and observe changes.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Search.Models;

namespace Pelravel.Responder.App.Services.Cad.Models.Folder
{
    public interface IBaseFolder
    {
        SourceCache<ISearch, string> Searches { get; }
        SourceCache<INote, string> Notes { get; }
        SourceCache<IForm, string> Forms { get; }
    }
}
