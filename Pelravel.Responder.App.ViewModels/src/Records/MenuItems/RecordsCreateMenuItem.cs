/*
 * Create-menu entry for one configured report form. It is shown only while forms are enabled and
 * the feature service allows this form to be created. Choosing it creates a new form and opens it
 * in the expanded view. When the current incident has details and the form accepts copied incident
 * data, a copy dialog comes first, and its result can fill the new form before it opens. The item
 * listens for feature updates to refresh its visibility and stops listening in Destroy.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;

using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Records.MenuItems;

public class RecordsCreateMenuItem : CreateMenuItem
{
    private readonly IFormsService _formsService;
    private readonly ICadCurrentIncidentEntityCopyService _cadCurrentIncidentEntityCopyService;
    private readonly ITargetFormInfoProvider _targetFormInfoProvider;
    private readonly IEntityFormCopyService _entityFormCopyService;
    private readonly ICadAvailabilityService _availabilityService;
    private readonly FormSpec _formSpec;
    private readonly IFeatureService _featureService;
    /// <summary>
    /// Each menu item owns its own group instance; all of them share the same icon and label.
    /// </summary>
    private readonly RecordsCreateMenuGroup _group = new RecordsCreateMenuGroup();

    public RecordsCreateMenuItem(
        ILogger<RecordsCreateMenuItem> logger,
        FormSpec formSpec,
        int index,
        IUiContext uiContext,
        IFeatureService featureService,
        IFormsService formsService,
        ICadCurrentIncidentEntityCopyService cadCurrentIncidentEntityCopyService,
        ITargetFormInfoProvider targetFormInfoProvider,
        IEntityFormCopyService entityFormCopyService,
        ICadAvailabilityService availabilityService) : base(logger, formSpec.Label, index, uiContext)
    {
        _formSpec = formSpec;
        _featureService = featureService;
        _formsService = formsService;
        _cadCurrentIncidentEntityCopyService = cadCurrentIncidentEntityCopyService;
        _targetFormInfoProvider = targetFormInfoProvider;
        _entityFormCopyService = entityFormCopyService;
        _availabilityService = availabilityService;
        // This subscription holds a reference to the item until Destroy removes it.
        _featureService.FeaturesUpdated += FeatureServiceOnFeaturesUpdated;
    }

    private void FeatureServiceOnFeaturesUpdated(object? sender, EventArgs e)
    {
        // Raising the change for IsVisible makes bindings read the property again, so a form
        // appears or disappears when feature settings change.
        RaisePropertyChanged(nameof(IsVisible));
    }

    public override bool IsVisible => _featureService.IsFormsEnabled() && _formSpec != null &&
                                      _featureService.IsFormCreatable(_formSpec.FormInfo);

    public override CreateMenuItemGroup? Group => _group;

    /// <summary>
    /// Only failures raised synchronously, while deciding the path, creating the form or copying
    /// data, reach this handler. They are logged with the form name and rethrown. The navigation
    /// task is not awaited here.
    /// </summary>
    public override void Create()
    {
        try
        {
            // The copy dialog is offered only when both conditions hold; otherwise the form is
            // created empty right away.
            if(_availabilityService.HasCurrentIncidentWithDetails && _formSpec.FormInfo.IncidentInfo.IsCopySink)
            {
                CreateAndShowFormUsingCurrentIncident();
            }
            else
            {
                CreateAndShowForm();
            }
            
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to create form {FormName}", _formSpec.Name);
            throw;
        }
    }
    
    private void CreateAndShowFormUsingCurrentIncident()
    {
        var targetFormInfo = _targetFormInfoProvider.GetTargetFormInfo(_formSpec.Name);
        // CreateAndShowForm is passed as the callback. Whatever data the dialog supplies, possibly
        // none, reaches its optional parameter.
        _cadCurrentIncidentEntityCopyService.ShowCopyFromCurrentIncidentDialog(targetFormInfo, CreateAndShowForm);
    }

    /// <summary>
    /// The form has to exist before entity data can be attached, because SetEntityData is keyed by
    /// form.Id. With null data, nothing is copied and the blank form opens.
    /// </summary>
    private void CreateAndShowForm(IIncidentImportData? data = null)
    {
        var form = CreateForm(_formSpec.Name);
        if (data is not null)
        {
            _entityFormCopyService.SetEntityData(form.Id, data);
        }
        Navigate(form);
    }

    protected IForm CreateForm(string formName)
    {
        return _formsService.CreateNewForm(formName);
    }

    private Task Navigate(IForm form)
    {
        return UiContext.NavigationService.NavigateFormExpandedViewAsync(form);
    }

    /// <summary>
    /// Removing the handler releases the item from the feature service once the menu discards it.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        _featureService.FeaturesUpdated -= FeatureServiceOnFeaturesUpdated;
    }
}
