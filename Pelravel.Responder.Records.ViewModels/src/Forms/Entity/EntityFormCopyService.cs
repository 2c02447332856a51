/*
 * Copies entity data into an existing form. The overloads funnel into the list version, which
 * loads the form and applies an optional form-level update. It then maps each master entity the
 * form declares to the node that accepts it. That map goes to the entity copy service, together
 * with a callback that opens the form for editing at a section. Any exception is logged with the
 * form id and shown as a copy-error toast instead of being thrown to the caller.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Toasts;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.ViewModels.Navigation;

namespace Pelravel.Responder.Records.ViewModels.Forms.Entity;

public class EntityFormCopyService : IEntityFormCopyService
{
    private readonly ILogger<EntityFormCopyService> _logger;
    private readonly IUiContext _context;
    private readonly IFormsService _formsService;
    private readonly IEntityCopyService _entityCopyService;

    public EntityFormCopyService(ILogger<EntityFormCopyService> logger, IUiContext context, IFormsService formsService, IEntityCopyService entityCopyService)
    {
        _logger = logger;
        _context = context;
        _formsService = formsService;
        _entityCopyService = entityCopyService;
    }

    public void SetEntityData(string formId, IFormCopyEntityData copyData)
    {
        // The copy from the source form runs before the entity sinks are collected and filled.
        SetEntityData(formId, copyData.EntityData, (targetForm) =>
        {
            targetForm.CopyFromForm(copyData);
        });
    }

    public void SetEntityData(string formId, IEntityData entityData)
    {
        // A single entity is wrapped in a one-element array, and no form-level update is applied.
        SetEntityData(formId, new[] { entityData }, null);
    }

    public void SetEntityData(string formId, IReadOnlyList<IEntityData> entityData, Action<IForm> formUpdate)
    {
        try
        {
            var targetForm = _formsService.GetForm(formId);
            formUpdate?.Invoke(targetForm);

            var formEntitySinks = GetFormEntitySinks(targetForm);

            _entityCopyService.SetEntityData(formEntitySinks, entityData,
                sectionId => NavigateFormEdit(targetForm, sectionId));
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error copying entity data into form: {formId}", formId);
            _context.ToastNotificationService.ShowDetailsCopiedError();
        }
    }

    private IDictionary<MasterEntity, IEntitySink> GetFormEntitySinks(IForm targetForm)
    {
        // Paths that do not resolve to an IEntitySink are skipped. If two entries share a master
        // entity, the later sink replaces the earlier one. A form that lacks either cast interface
        // throws InvalidCastException, which the caller's catch reports.
        var formEntitySinks = new Dictionary<MasterEntity, IEntitySink>();

        var entityInfoList = ((IEntityInfoSource)targetForm).GetEntityInfo();
        foreach (var entityInfo in entityInfoList)
        {
            if (((Pelravel.Responder.Core.DataModel.Services.Form.IEditableForm)targetForm).FindNode(entityInfo.Path) is IEntitySink entitySink)
            {
                formEntitySinks[entityInfo.MasterEntity] = entitySink;
            }
        }

        return formEntitySinks;
    }

    private void NavigateFormEdit(IForm form, string sectionId)
    {
        _context.NavigationService.NavigateFormExpandedViewAsync(form, sectionId);
    }
}
