/*
 * Manages evidence descriptions for the signed-in user's session. LoadCoreAsync reads every saved
 * description into a map keyed by evidence id. InitializeDescription then queues download, save
 * and send tasks for each evidence item and hands over that item's saved description once,
 * removing it from the map. UnloadAsync runs any ready save tasks before clearing them and the
 * map.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Media.Internal.Context;
using Pelravel.Responder.Core.Media.Internal.Evidence.Download;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Description;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using Pelravel.Responder.Core.Media.Internal.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.Core.Media.Internal.Evidence
{
    public class DescriptionService : IInternalDescriptionService, ISessionAware
    {
        private readonly IPendingTaskRunner _descriptionDownloadPendingTaskRunner;
        private readonly IPendingTaskRunner _descriptionSavePendingTaskRunner;
        private readonly IPendingTaskRunner _descriptionSendPendingTaskRunner;
        private readonly IDescriptionRepository _descriptionRepository;
        private readonly IEvidencePendingTaskFactory _evidencePendingTaskFactory;

        /// <summary>
        /// Saved descriptions not yet claimed by an evidence item; it empties as items pick up
        /// theirs and when the session unloads.
        /// </summary>
        private Dictionary<string, SavedDescription> _previouslySavedDescriptions = new Dictionary<string, SavedDescription>();

        public DescriptionService(
            ILogger<DescriptionService> logger,
            IDescriptionRepository descriptionRepository,
            IEvidencePendingTaskFactory evidencePendingTaskFactory,
            IPendingTaskRunnerFactory pendingTaskRunnerFactory,
            IOptions<EvidenceSettings> settingsOptions)
        {
            _descriptionRepository = descriptionRepository;
            _evidencePendingTaskFactory = evidencePendingTaskFactory;

            // Each runner is built from its own settings entry, so the three kinds of task are
            // queued and run separately.
            var settings = settingsOptions.Value;
            _descriptionDownloadPendingTaskRunner = pendingTaskRunnerFactory.Create(settings.DownloadDescriptionRunner);
            _descriptionSavePendingTaskRunner = pendingTaskRunnerFactory.Create(settings.SaveDescriptionRunner);
            _descriptionSendPendingTaskRunner = pendingTaskRunnerFactory.Create(settings.SendDescriptionRunner);
        }

        public void InitializeDescription(IInternalEvidenceItem evidenceItem)
        {
            _descriptionDownloadPendingTaskRunner.Add(_evidencePendingTaskFactory.CreateDownloadPendingTask(evidenceItem, EvidenceRepresentation.Description));
            _descriptionSavePendingTaskRunner.Add(_evidencePendingTaskFactory.CreateSaveDescriptionPendingTask(evidenceItem));
            _descriptionSendPendingTaskRunner.Add(_evidencePendingTaskFactory.CreateSendDescriptionPendingTask(evidenceItem));

            // Only items initialised after LoadCoreAsync can find their saved description here;
            // removing the entry means a second call for the same id does not reload it.
            if (_previouslySavedDescriptions.TryGetValue(evidenceItem.Id, out var description))
            {
                evidenceItem.LoadSavedDescription(description.Description, description.SendStatus);
                _previouslySavedDescriptions.Remove(evidenceItem.Id);
            }
        }

        public async Task LoadCoreAsync()
        {
            var savedDescriptions = await _descriptionRepository.GetAllAsync();
            // ToDictionary throws if two saved descriptions share an Id.
            _previouslySavedDescriptions = savedDescriptions.ToDictionary(desc => desc.Id);
        }

        public async Task UnloadAsync()
        {
            // Pending saves run first so edits are written before the save queue and the map are
            // cleared; CancellationToken.None lets that flush run without being cancelled.
            await _descriptionSavePendingTaskRunner.ExecuteAllReadyAsync(CancellationToken.None);
            _descriptionSavePendingTaskRunner.Clear();

            _previouslySavedDescriptions.Clear();
        }
    }
}
