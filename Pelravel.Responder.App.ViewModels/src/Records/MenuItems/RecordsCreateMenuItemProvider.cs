/*
 * Builds one create-menu entry per form in the currently available spec. Each entry is handed the
 * same set of shared services it needs to create, fill and open a form. The sequence is projected
 * lazily, so each read of CreateMenuItems builds new RecordsCreateMenuItem objects. Every new item
 * subscribes to feature updates until it is destroyed.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Records.MenuItems;

public class RecordsCreateMenuItemProvider : ICreateMenuItemProvider
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ISpecService _specService;
    private readonly IUiContext _uiContext;
    private readonly IFeatureService _featureService;
    private readonly IFormsService _formsService;
    private readonly ICadCurrentIncidentEntityCopyService _cadCurrentIncidentEntityCopyService;
    private readonly ITargetFormInfoProvider _targetFormInfoProvider;
    private readonly IEntityFormCopyService _entityFormCopyService;
    private readonly ICadAvailabilityService _cadAvailabilityService;

    public RecordsCreateMenuItemProvider(
        IServiceProvider serviceProvider,
        ISpecService specService,
        IUiContext uiContext,
        IFeatureService featureService,
        IFormsService formsService,
        ICadCurrentIncidentEntityCopyService cadCurrentIncidentEntityCopyService,
        ITargetFormInfoProvider targetFormInfoProvider,
        IEntityFormCopyService entityFormCopyService,
        ICadAvailabilityService cadAvailabilityService)
    {
        _serviceProvider = serviceProvider;
        _specService = specService;
        _uiContext = uiContext;
        _featureService = featureService;
        _formsService = formsService;
        _cadCurrentIncidentEntityCopyService = cadCurrentIncidentEntityCopyService;
        _targetFormInfoProvider = targetFormInfoProvider;
        _entityFormCopyService = entityFormCopyService;
        _cadAvailabilityService = cadAvailabilityService;
    }
    
    /// <summary>
    /// Explicit interface implementation that forwards to the private builder on every access.
    /// </summary>
    IEnumerable<CreateMenuItem> ICreateMenuItemProvider.CreateMenuItems => CreateMenuItems() ?? Enumerable.Empty<CreateMenuItem>();

    /// <summary>
    /// When no spec is available, the result is null instead of an empty sequence. The index is the
    /// form's position while enumerating the spec's Forms entries. For example, the third entry
    /// gets index 2.
    /// </summary>
    private IEnumerable<CreateMenuItem>? CreateMenuItems()
    {
        var spec = _specService.AvailableSpec;
        return spec?.Forms
            .Select((formItem, index) => CreateCreateMenuItem(formItem, index));
    }

    /// <summary>
    /// Only the FormSpec value of the entry is used; the key is ignored. A dedicated logger is
    /// created per item from the UI context's logger factory.
    /// </summary>
    private CreateMenuItem? CreateCreateMenuItem(KeyValuePair<string, FormSpec> formItem, int index)
    {
        return new RecordsCreateMenuItem(_uiContext.LoggerFactory.CreateLogger<RecordsCreateMenuItem>(),
            formItem.Value, index, _uiContext, _featureService, _formsService, _cadCurrentIncidentEntityCopyService, _targetFormInfoProvider, _entityFormCopyService,
            _cadAvailabilityService);
    }
}
