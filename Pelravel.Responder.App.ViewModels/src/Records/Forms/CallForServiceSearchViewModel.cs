/*
 * Lets the user search incident records and, once one is chosen, opens a read-only
 * call-for-service display, then a screen for picking entities, and finally copies those entities
 * into the form supplied at navigation. The three steps are nested callbacks: each navigation
 * receives the next step as a delegate, and the last one populates the form through the entity
 * copy service. OnNavigatedTo must run before ChooseRecord, because ChooseRecord reads the stored
 * form.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.IncidentRecord;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Records.Forms;

public class CallForServiceSearchViewModel : BaseRecordSearchViewModel
{
    private readonly ITargetFormInfoProvider _targetFormInfoProvider;
    private readonly IEntityFormCopyService _entityCopyService;
    private IForm _form;
    private string _parentRegion;

    public CallForServiceSearchViewModel(
        ILogger<CallForServiceSearchViewModel> logger,
        IUiContext uiContext,
        IIncidentRecordSearch recordSearch,
        IIncidentRecordsService incidentRecordsService,
        ITargetFormInfoProvider targetFormInfoProvider,
        IEntityFormCopyService entityCopyService)
        : base(logger, uiContext, recordSearch, incidentRecordsService)
    {
        _targetFormInfoProvider = targetFormInfoProvider;
        _entityCopyService = entityCopyService;
    }

    public override string Title => string.Format(Resources.Records_SearchFor, IncidentRecordsService.IncidentRecordFormLabel);

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        // Kept for ChooseRecord, which needs its Name to look up the target form info and its Id
        // when populating.
        _form = p.Get<IForm>("form");
        _parentRegion = p.Get<string>("ParentRegion");
                
        base.OnNavigatedTo(region, p);
    }

    /// <summary>
    /// Supplies no case numbers to the base search, so none are filtered out.
    /// </summary>
    protected override IEnumerable<string> FilteredCaseNumbers => new List<string>();

    protected override void ChooseRecord(IncidentRecordViewModel record)
    {
        // Resolved once, before any navigation, from the name of the form being edited.
        var info = _targetFormInfoProvider.GetTargetFormInfo(_form.Name);

        // The form Id is passed as a delegate, so it is read when the entities are finally
        // populated rather than when the record is chosen.
        UiContext.NavigateDisplayCallForServiceViewModel(
            record.IncidentRecord.DocumentId,
            form => UiContext.NavigateSelectEntitiesFromFormViewModel(
                form,
                info,
                data => UiContext.PopulateForm(
                    _entityCopyService,
                    () => _form.Id,
                    data,
                    NavigationContext)),
            IncidentRecordsService.IncidentRecordFormCcRmsName);
    }

    /// <summary>
    /// Adding a new record does nothing on this screen.
    /// </summary>
    protected override void AddNew()
    {
    }
}
