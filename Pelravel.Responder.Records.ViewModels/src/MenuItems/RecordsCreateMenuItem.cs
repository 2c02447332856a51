/*
 * Adds one create-menu entry for each form specification, labeled with the spec's label and
 * grouped under reports. Visibility depends on feature settings, so the item listens to
 * FeaturesUpdated to re-announce IsVisible and unhooks in Destroy. Create builds a new form by
 * name and opens it in the expanded form view. CreateForm and Navigate are virtual so subclasses
 * can replace either step.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Records.ViewModels.MenuItems;

public class RecordsCreateMenuItem : CreateMenuItem
{
    private const string GroupIcon = "IconCitation";
    
    private readonly IFormsService _formsService;
    private readonly FormSpec? _formSpec;
    private readonly IFeatureService _featureService;

    public RecordsCreateMenuItem(
        ILogger<RecordsCreateMenuItem> logger, 
        FormSpec? formSpec,
        int index, 
        IUiContext uiContext,
        IFeatureService featureService,
        IFormsService formsService
    ) : base(
        logger, 
        formSpec.Label, 
        index, 
        uiContext)
    {
        _formSpec = formSpec;
        _featureService = featureService;
        _formsService = formsService;

        // IsVisible is computed each time it is read, so without this event the menu would not
        // pick up feature changes.
        _featureService.FeaturesUpdated += FeatureServiceOnFeaturesUpdated;
    }
    
    private void FeatureServiceOnFeaturesUpdated(object sender, EventArgs e)
    {
        RaisePropertyChanged(nameof(IsVisible));
    }

    /// <summary>
    /// The entry needs forms to be enabled, a spec to be present, and the spec's category to be
    /// creatable; the null check is done before Category is read.
    /// </summary>
    public override bool IsVisible => _featureService.IsFormsEnabled() && _formSpec is not null && _featureService.IsFormCreatable(_formSpec.Category);

    public override CreateMenuItemGroup Group => new CreateMenuItemGroup(GroupIcon, Resources.Records_Reports);
    
    /// <summary>
    /// Any exception from creating the form or from navigating is logged with the form name and is
    /// not rethrown.
    /// </summary>
    public override async void Create()
    {
        try
        {
            var form = CreateForm(_formSpec.Name);
            await Navigate(form);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to create form {FormName}", _formSpec.Name);
        }
    }
    
    /// <summary>
    /// Asks the forms service for a new form built from the spec's name.
    /// </summary>
    protected virtual IForm CreateForm(string formName)
    {
        return _formsService.CreateNewForm(formName);
    }
    
    protected virtual Task Navigate(IForm form)
    {
        return UiContext.NavigationService.NavigateFormExpandedViewAsync(form);
    }

    public override void Destroy()
    {
        base.Destroy();
        _featureService.FeaturesUpdated -= FeatureServiceOnFeaturesUpdated;
    }
}
