/*
 * Builds the CAD book-on form's field view models from an ICadBookOnForm. Besides the form's own
 * fields it adds two custom view models. The on-duty notification is placed right after the role
 * field, and the monitor-area field is always appended last. Both are exposed as properties so the
 * screen can show, hide or read them directly.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.Identity.User;
using DynamicData;

namespace Pelravel.Responder.App.ViewModels.Cad.Session;

public class CadBookOnFormViewModel : BaseSimpleFormViewModel<ICadBookOnForm>
{
    private readonly IIdentitySource _identitySource;
    private readonly ICadCodedValueSource _codedValueSource;
    private readonly IPermissionService _permissionService;
    private readonly ICadActivePlansService _activePlansService;

    private CadBookOnDutyFieldViewModel? _onDutyField;
    private CadMonitorAreaFieldViewModel? _monitorAreas;

    public CadBookOnFormViewModel(
        ILogger<CadBookOnFormViewModel> logger,
        IFormViewModelContext formViewModelContext,
        IIdentitySource identitySource,
        ICadCodedValueSource codedValueSource,
        IPermissionService permissionService,
        ICadActivePlansService activePlansService) : base(logger, formViewModelContext)
    {
        _identitySource = identitySource;
        _codedValueSource = codedValueSource;
        _permissionService = permissionService;
        _activePlansService = activePlansService;
    }
    public CadBookOnDutyFieldViewModel? OnDutyField { get => _onDutyField; private set => SetProperty(ref _onDutyField, value); }
    public CadMonitorAreaFieldViewModel? MonitorAreas { get => _monitorAreas; private set => SetProperty(ref _monitorAreas, value); }

    protected override IEnumerable<IField> GetFormFields(ICadBookOnForm form)
    {
        // Drops MonitorAreaField from the form's children; GenerateFields appends a
        // CadMonitorAreaFieldViewModel for that field instead.
        return ((IHasFieldChildren)form).Children.Where(x => !Equals(x, form.MonitorAreaField));
    }
    protected override ObservableCollection<IBaseFieldViewModel> GenerateFields(ICadBookOnForm form)
    {
        var fields = base.GenerateFields(form);
        // Position comes from the form's children. If the generated fields follow that order,
        // children [A, Role, B] give Role index 1, so the on-duty field is inserted at 2, just
        // after the role field.
        var dutyIndex = ((IHasFieldChildren)form).Children.IndexOf(form.RoleField) + 1;

        OnDutyField = new CadBookOnDutyFieldViewModel(this, Context);
        fields.Insert(dutyIndex, OnDutyField);
        // For both custom fields, Init runs only after the field has been added to the collection.
        OnDutyField.Init();

        // The monitor-area field is built with the signed-in user's agency and with the
        // coded-value, permission and active-plan services.
        MonitorAreas = new CadMonitorAreaFieldViewModel(form.MonitorAreaField, this, _identitySource.User.Agency, Context, _codedValueSource, _permissionService, _activePlansService);
        fields.Add(MonitorAreas);
        MonitorAreas.Init();

        return fields;
    }
}
