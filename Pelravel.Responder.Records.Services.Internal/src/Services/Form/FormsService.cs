/*
 * Gives callers access to forms: a change stream, lookup by id, creation, duplication, and
 * temporary forms downloaded when they are not held locally. The change stream comes from the form
 * repository, drops simple incident records and is cast from the internal form type to IForm.
 * SyncStatus is built over this same service, so it follows only forms that pass the timeline
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DynamicData;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Records.Services.Internal.Model.Form;
using Pelravel.Responder.Records.Services.Internal.Services.Form.Comms;
using Pelravel.Responder.Records.Services.Internal.Services.Form.Repository;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Utils;


namespace Pelravel.Responder.Records.Services.Internal.Services.Form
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

            // Must come after the fields are set, because the summary calls ConnectToFormChanges
            // in its own constructor, which reads _forms.
            SyncStatus = new FormsServiceSyncSummary(this);
        }

        public ISyncStatusAggregator SyncStatus { get; }

        /// <summary>
        /// Connects to the forms changes.
        /// </summary>
        public IObservable<IChangeSet<IForm, string>> ConnectToFormChanges()
        {
            // Forms failing IncludeInTimeline are filtered out of the change set before the cast,
            // so subscribers never see simple incident records.
            return _forms.ConnectToFormChanges()
                .Filter(IncludeInTimeline)
                .Cast<IFormInternal, string, IForm>(form => form);
        }

        private bool IncludeInTimeline(IFormInternal form)
        {
            // simple incidents are not shown on the timeline
            return !form.IsSimpleIncidentRecord();
        }

        public IForm? GetForm(string formId)
        {
            return _forms.GetForm(formId);
        }

        /// <summary>
        /// The local repository is checked first; only when the id is unknown there is the form
        /// downloaded using the category and id.
        /// </summary>
        public async Task<IForm?> GetTemporaryFormAsync(string category, string id)
        {
            var formOrNull = GetForm(id);
            if (formOrNull != null)
            {
                return formOrNull;
            }
            return await _temporaryFormDownloader.DownloadTemporaryFormAsync(category, id);
        }

        public IForm CreateNewForm(string formName)
        {
            return _forms.CreateNew(formName);
        }


        /// <summary>
        /// Only forms that implement IFormInternal can be duplicated; any other IForm yields null.
        /// </summary>
        public IForm? DuplicateForm(IForm form, IReadOnlySet<string> sectionNames)
        {
            if (form is IFormInternal formInternal)
            {
                // Duplication info is built from the chosen section names and applied to a fresh
                // form created under the source form's name.
                var duplicateInfo = formInternal.GenerateDuplicationInfo(sectionNames);
                var newForm = _forms.CreateNew(form.Name);
                newForm.SetDuplicationInfo(duplicateInfo);
                return newForm;
            }

            return null;
        }
    }
}
