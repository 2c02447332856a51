/*
 * Copies entity data into an existing form and then opens that form for editing. Every public
 * overload funnels into the three-argument SetEntityData. That method looks the form up by id and
 * optionally applies import data to it. It then maps each master entity kind to the form node that
 * can receive it, and hands those sinks and the data to the entity copy service together with a
 * navigation callback. Any failure along the way is logged and shown as a toast rather than passed
 * to the caller.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Toasts;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.App.ViewModels.Records.Navigation;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity;

public class EntityFormCopyService : IEntityFormCopyService
{
    private readonly ILogger<EntityFormCopyService> _logger;
    private readonly IUiContext _context;
    private readonly IFormsService _formsService;
    private readonly IEntityCopyService _entityCopyService;

    public EntityFormCopyService(
        ILogger<EntityFormCopyService> logger,
        IUiContext context,
        IFormsService formsService,
        IEntityCopyService entityCopyService)
    {
        _logger = logger;
        _context = context;
        _formsService = formsService;
        _entityCopyService = entityCopyService;
    }

    public void SetEntityData(string formId, IFormImportData data)
    {
        // Form imports apply the import data to the form before the entity copy, so the sinks are
        // read from the updated form.
        SetEntityData(
            formId, 
            data.EntityData, 
            form => form.ImportData(data, data));
    }

    public void SetEntityData(string formId, IIncidentImportData data)
    {
        SetEntityData(
            formId, 
            data.EntityData,
            form => form.ImportData(data));
    }

    public void SetEntityData(string formId, IEntityData data)
    {
        // A single entity becomes a one-element list, and no form update runs.
        SetEntityData(formId, [data]);
    }

    public void SetEntityData(string formId, IReadOnlyList<IEntityData> entityData)
    {
        SetEntityData(formId, entityData, null);
    }

    public void SetEntityData(string formId, IReadOnlyList<IEntityData> entityData, Action<Services.Records.Model.IForm> formUpdate)
    {
        // Lookup, form update, sink discovery and copy all sit inside this block, so a failure in
        // any of them is logged with the form id and shown as a details-copied error toast;
        // nothing is rethrown.
        try
        {
            var targetForm = _formsService.GetForm(formId);
            
            // The update is null when called without import data, and the form is then used as
            // found.
            formUpdate?.Invoke(targetForm);
            
            var targets = GetFormEntitySinks(targetForm);

            // The callback lets the copy service open the form in the workspace region, at a
            // section id when one is given.
            _entityCopyService.SetEntityData(targets, entityData, x => NavigateFormEdit(targetForm, x));
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error copying entity data into form: {formId}", formId);
            _context.ToastNotificationService.ShowDetailsCopiedError();
        }
    }

    private IDictionary<MasterEntity, IEntitySink> GetFormEntitySinks(Services.Records.Model.IForm targetForm)
    {
        var dictionary = new Dictionary<MasterEntity, IEntitySink>();

        foreach (var entityInfo in targetForm.GetEntityInfo())
        {
            // Entity infos whose path does not resolve to an IEntitySink are skipped; if two infos
            // share a master entity, the later one overwrites the earlier one in the map.
            if (targetForm.FindNode(entityInfo.Path) is IEntitySink entitySink)
            {
                dictionary[entityInfo.MasterEntity] = entitySink;
            }
        }

        return dictionary;
    }

    private void NavigateFormEdit(Services.Records.Model.IForm form, string? sectionId)
    {
        _context.NavigationService.NavigateFormExpandedViewAsync(form, "WorkspaceRegion", sectionId);
    }
}
