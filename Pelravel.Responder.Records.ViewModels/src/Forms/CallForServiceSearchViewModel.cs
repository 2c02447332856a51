/*
 * Searches incident records so that entities can be copied from a call for service into a form
 * passed in through navigation. Choosing a record opens that call for service and then an entity
 * selection screen. The selected data is then written into the originating form.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.ViewModels.IncidentRecord;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.Forms
{
    public class CallForServiceSearchViewModel : BaseRecordSearchViewModel

    {
        private readonly IEntityFormCopyService _entityCopyService;
        /// <summary>
        /// The form that receives the copied entities, taken from the navigation parameters.
        /// </summary>
        private IForm _form;

        public CallForServiceSearchViewModel(ILogger<CallForServiceSearchViewModel> logger, IUiContext uiContext, IIncidentRecordSearch recordSearch, IIncidentRecordsService incidentRecordsService, IEntityFormCopyService entityCopyService)
            : base(logger, uiContext, recordSearch, incidentRecordsService)
        {
            _entityCopyService = entityCopyService;
        }

        public override string Title => string.Format(Resources.Records_SearchForForm, IncidentRecordsService.IncidentRecordFormLabel);

        public override string Watermark => Title;

        public override string RecentHeader => Infrastructure.ViewModels.Properties.Resources.Infrastructure_Recent;

        /// <summary>
        /// Reads the "form" parameter before the base class handles the navigation.
        /// </summary>
        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            _form = p.Get<IForm>("form");

            base.OnNavigatedTo(region, p);
        }

        protected override IEnumerable<string> FilteredCaseNumbers => new List<string>();

        /// <summary>
        /// Chains three steps: show the chosen call for service by its document id, let the user
        /// pick entities from it under the target form's name, then populate the target form, found
        /// by its Id, through the copy service.
        /// </summary>
        protected override void ChooseRecord(IncidentRecordViewModel record)
        {
            UiContext.NavigateDisplayCallForServiceViewModel(record.IncidentRecord.DocumentId, (form) => UiContext.NavigateSelectEntitiesFromFormViewModel(form, _form.Name, (data) => UiContext
                .PopulateForm(_entityCopyService, () => _form.Id, data)), FormCategory.CallForService.GetEnumMemberValue());
        }

        /// <summary>
        /// Adding a new record has no effect in this search.
        /// </summary>
        protected override void AddNew()
        {
        }
    }
}
