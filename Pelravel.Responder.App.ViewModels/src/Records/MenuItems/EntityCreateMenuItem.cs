/*
 * Creates a records form for a single entity from a menu item. The constructor passes the entity's
 * Spec and all of its services to RecordsCreateMenuItem. It also keeps the entity info and a
 * callback that accepts a function returning a form id or null. Form creation goes through the
 * base CreateForm, and any failure is logged and turned into a null id instead of an exception.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Records.MenuItems;

public class EntityCreateMenuItem : RecordsCreateMenuItem
{
    private readonly EntityInfo _entityInfo;
    private readonly Action<Func<string?>> _createAction;

    public EntityCreateMenuItem(ILogger<EntityCreateMenuItem> logger, EntityInfo entityInfo, int index,
                                Action<Func<string?>> createAction,
                                IUiContext uiContext, IFeatureService featureService, IFormsService formsService,
                                ICadCurrentIncidentEntityCopyService cadCurrentIncidentEntityCopyService,
                                ITargetFormInfoProvider targetFormInfoProvider, IEntityFormCopyService entityFormCopyService,
                                ICadAvailabilityService availabilityService)
        : base(logger, entityInfo.Spec, index, uiContext, featureService, formsService, cadCurrentIncidentEntityCopyService,
               targetFormInfoProvider, entityFormCopyService, availabilityService)
    {
        _entityInfo = entityInfo;
        _createAction = createAction;
    }

    /// <summary>
    /// Returns the new form's Id, or null when CreateForm throws. The exception is caught and
    /// logged here with the form name, so a caller only ever sees the null.
    /// </summary>
    private string? DoCreateForm(string formName)
    {
        try
        {
            return CreateForm(formName).Id;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to create form {FormName}", formName);
            return null;
        }
    }
}
