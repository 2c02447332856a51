/*
 * Exposes the forms held by the form repository to the rest of the app. It offers a change stream
 * limited to timeline-visible forms, single lookups, temporary forms that are downloaded when not
 * held locally, and creation of new or duplicated forms. It also owns a sync summary that follows
 * the same filtered stream.
 */
using System.Collections.Generic;
using DynamicData;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Comms;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Repository;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form
{
    public class FormsService : IFormsService
    {
        private readonly IFormRepository _forms;
        private readonly ITemporaryFormDownloader _temporaryFormDownloader;

        public FormsService(
            IFormRepository forms,
            ITemporaryFormDownloader temporaryFormDownloader)
        {
            _forms = forms;
            _temporaryFormDownloader = temporaryFormDownloader;
            // The summary subscribes to ConnectToFormChanges in its own constructor, so the
            // repository field must already be set before this line.
            SyncStatus = new FormsServiceSyncSummary(this);
        }

        public ISyncStatusAggregator SyncStatus { get; }

        public IObservable<IChangeSet<IForm, string>> ConnectToFormChanges()
        {
            return _forms.ConnectToFormChanges()
                .Filter(IncludeInTimeline)
                .Cast(form => (IForm)form);
        }

        private bool IncludeInTimeline(IFormInternal form)
        {
            return form.FormInfo.IsVisibleOnTimeline;
        }

        public IForm? GetForm(string formId)
        {
            return _forms.GetForm(formId);
        }

        /// <summary>
        /// A form already in the repository is returned without downloading; only a missing id
        /// triggers a download by ccRmsName and id.
        /// </summary>
        public async Task<IForm> GetTemporaryFormAsync(string ccRmsName, string id)
        {
            var form = GetForm(id);

            if (form is not null)
            {
                return form;
            }

            return await _temporaryFormDownloader.DownloadTemporaryFormAsync(ccRmsName, id);
        }

        public IForm CreateNewForm(string formName)
        {
            return _forms.CreateNew(formName);
        }

        public IForm? DuplicateForm(IForm form, IReadOnlySet<string> sectionNames)
        {
            // Only internal forms can produce duplication info; any other IForm implementation
            // yields default. The copy is a new form with the same name, seeded with the info for
            // the chosen sections.
            if (form is IFormInternal formInternal)
            {
                var duplicateSectionInfos = formInternal.GenerateDuplicationInfo(sectionNames);
                var newForm = _forms.CreateNew(form.Name);
                newForm.SetDuplicationInfo(duplicateSectionInfos);
                return newForm;
            }

            return default;
        }

        public  bool IsDisplayableForm(string ccRmsName)
        {
            return _forms.IsDisplayableForm(ccRmsName);
        }
    }
}
