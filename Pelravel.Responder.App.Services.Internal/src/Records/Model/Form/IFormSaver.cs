/*
 * Writes a SavedForm to local storage and reports the outcome as a SaveResultStatus.
 */
using System.Threading.Tasks;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form
{
    public interface IFormSaver
    {
        Task<SaveResultStatus> SaveAsync(SavedForm savedForm);
    }
}
