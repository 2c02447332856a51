/*
 * Writes a saved form to the repository, or removes it when it is marked deleted. The outcome is
 * reported as a status instead of an exception.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Records.Model;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form
{
    public class FormSaver : IFormSaver
    {
        private readonly ILogger<FormSaver> _logger;
        private readonly ISavedFormRepository _savedFormRepository;

        public FormSaver(ILogger<FormSaver> logger,
            ISavedFormRepository savedFormRepository)
        {
            _logger = logger;
            _savedFormRepository = savedFormRepository;
        }

        public async Task<SaveResultStatus> SaveAsync(SavedForm savedForm)
        {
            try
            {
                // A form marked deleted is removed by its client id instead of being stored, so
                // deleting and saving share one entry point.
                if (savedForm.DeleteStatus == DeleteStatus.Deleted)
                {
                    await _savedFormRepository.RemoveAsync(savedForm.ClientId);
                    return SaveResultStatus.Deleted;
                }

                await _savedFormRepository.PutAsync(savedForm);
                return SaveResultStatus.Saved;
            }
            catch (Exception exception)
            {
                // Any repository failure is logged and reported as Failed, so callers must check
                // the status rather than catch.
                _logger.LogError(exception, "Failed to save form");

                return SaveResultStatus.Failed;
            }
        }
    }
}
