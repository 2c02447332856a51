/*
 * Supplies the create-menu entries for records by turning each form in the currently available
 * spec into a RecordsCreateMenuItem. Each item is given the form spec, its position and the shared
 * UI context, feature and forms services. When no spec is available the list is empty. The getter
 * reads the spec once per call, but the Select is deferred, so every enumeration of the returned
 * sequence builds fresh item objects.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Services;
using Pelravel.Responder.Infrastructure.Identity.Permissions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.ViewModels.Navigation;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Records.ViewModels.MenuItems;

public class RecordsCreateMenuItemProvider : ICreateMenuItemProvider
{
    private readonly ILogger<RecordsCreateMenuItemProvider> _logger;
    private readonly ISpecService _specService;
    private readonly IUiContext _uiContext;
    private readonly IFeatureService _featureService;
    private readonly ILoggerFactory _loggerFactory;
    private readonly IFormsService _formsService;

    public RecordsCreateMenuItemProvider(
        ILogger<RecordsCreateMenuItemProvider> logger, 
        ISpecService specService, 
        IUiContext uiContext,
        IFeatureService featureService, 
        ILoggerFactory loggerFactory,
        IFormsService formsService
    )
    {
        _logger = logger;
        _specService = specService;
        _uiContext = uiContext;
        _featureService = featureService;
        _loggerFactory = loggerFactory;
        _formsService = formsService;
    }
    
    public IEnumerable<CreateMenuItem> CreateMenuItems
    {
        get
        {
            var specRoot = _specService.AvailableSpec;

            if (specRoot is null)
            {
                return Enumerable.Empty<CreateMenuItem>();
            }

            // Uses the index overload of Select, so the first form gets 0, the second 1, and so
            // on, following the enumeration order of Forms.
            return specRoot.Forms.Select(CreateCreateMenuItems);
        }
    }

    private CreateMenuItem CreateCreateMenuItems(KeyValuePair<string, FormSpec> formItem, int index)
    {
        // Each item gets its own typed logger, created from the factory.
        return new RecordsCreateMenuItem(
            _loggerFactory.CreateLogger<RecordsCreateMenuItem>(),
            formItem.Value,
            index,
            _uiContext,
            _featureService,
            _formsService
        );
    }
}
