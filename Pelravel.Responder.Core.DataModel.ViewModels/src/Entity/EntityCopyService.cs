/*
 * Copies entity data into form fields and routes each outcome into an EntityCopyCounter. The
 * single-field entry point uses a counter for one entity with no completion callback. The
 * multi-entity entry point matches each data item to a sink by its master entity and cancels
 * unmatched items. Editable fields are handled by kind. Lists and list items ask the user before
 * replacing an item with the same id. Other fields ask only when both the field and the data are
 * RMS, and otherwise write without overwriting. Each path reports to the counter directly or
 * through a dialog callback.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity;

/// <summary>
/// Service for copying static and RMS master entity data to a section
/// </summary>
public class EntityCopyService : IEntityCopyService
{
    private readonly ILogger<EntityCopyService> _logger;
    private readonly IUiContext _uiContext;

    public EntityCopyService(ILogger<EntityCopyService> logger, IUiContext uiContext)
    {
        _logger = logger;
        _uiContext = uiContext;
    }

    public void SetEntityData(IField field, IEntityData entityData)
    {
        // A total of 1 makes the counter keep the section id and show a toast after this one copy,
        // with no completion action.
        EntityCopyCounter singleEntityCounter = new(_logger, _uiContext, 1);
        SetEntityData(field, entityData, singleEntityCounter);
    }

    public void SetEntityData(
        IDictionary<MasterEntity, IEntitySink> entitySinks,
        IReadOnlyList<IEntityData> entityData,
        Action<string?> completeAction)
    {
        EntityCopyCounter copyCounter = new(_logger, _uiContext, entityData.Count, completeAction);
        // For an empty list the counter total is 0, so the single success below completes it at
        // once and calls completeAction with null.
        if (entityData.Count > 0)
        {
            SetEntityData(entitySinks, entityData, copyCounter);
        }
        else
        {
            copyCounter.OnCopySuccess(null);
        }
    }

    private void SetEntityData(IDictionary<MasterEntity, IEntitySink> entitySinks, IReadOnlyList<IEntityData> entityData, EntityCopyCounter counter)
    {
        foreach (var data in entityData)
        {
            // Unmatched items count as cancelled, so the counter still reaches its total and no
            // success toast is shown.
            if (entitySinks.ContainsKey(data.MasterEntity))
            {
                // if the sink is a field ( non record child ) then call to set data
                SetEntityData(entitySinks[data.MasterEntity] as IField, data, counter);
            }
            else
            {
                counter.OnCopyCancelled();
            }
        }
    }

    private void SetEntityData(IField field, IEntityData entityData, EntityCopyCounter counter)
    {
        // The try covers all routing, so any exception raised before the inner writes, including
        // on a null field, is counted as a failure.
        try
        {
            // A non-editable field counts as a warning, which still allows the success toast.
            if (field.IsEditable)
            {
                // The list case is tested first, so a field that is both a list and a list item
                // takes the list path.
                switch (field)
                {
                    // Handle collection fields.
                    case IListField listField:
                        SetListEntityData(listField, entityData, counter);
                        break;

                    // Handle collection items.
                    case IListFieldItem listFieldItem:
                        SetListItemEntityData(listFieldItem, entityData, counter);
                        break;

                    // Handle all other field types.
                    default:
                        SetFieldEntityData(field, entityData, counter);
                        break;
                }
            }
            else
            {
                counter.OnCopyWarning("Error setting entity data - Field is not editable");
            }
        }
        catch (Exception e)
        {
            counter.OnCopyError(e, "Error setting entity data");
        }
    }

    private void SetListItemEntityData(
        IListFieldItem field,
        IEntityData entityData,
        EntityCopyCounter counter)
    {
        // If RMS data is to be copied to the parent collection container which is the configured RMS index, then
        // call to set the entity data utilizing the collection container. This code is to ensure that collection
        // items are all copied.
        if (((IEntitySink)field.ParentNode).ContainsRmsEntity(entityData.Id))
        {
            // The parent is cast to IListField; if the cast fails, the exception is counted as a
            // failure by the caller's try.
            SetListEntityData((IListField)field.ParentNode, entityData, counter);
        }
        else
        {
            // Otherwise the item is treated like any other field, with the RMS check on its own
            // sink.
            SetFieldEntityData(field, entityData, counter);
        }
    }

    private void SetListEntityData(
        IListField field,
        IEntityData entityData,
        EntityCopyCounter counter)
    {
        // All fields/collections implement IEntitySink - so we'll always have an entity sink to access, despite not always setting RMS data.
        IEntitySink sink = field;

        // Now see if the collection already contains an RMS entity.
        IListFieldItem? existingListItemWithRmsEntity = field.Contents.FirstOrDefault(x => x.MasterIndexId == entityData.Id);
        // Items are matched by MasterIndexId against the data id, and with several matches the
        // first one is offered for overwrite; with none, the list takes the data through the
        // overwriting write.
        if (existingListItemWithRmsEntity == null)
        {
            // No RMS entity - go ahead and set the collection fields RMS data without prompting the end-user.
            SetFieldEntitySinkData(sink, entityData, counter);
        }
        else
        {
            // Present the user w/ a dialog asking them how they want to handle updating the RMS data.
            ShowEntityListCopyConflictDialog(existingListItemWithRmsEntity, entityData, counter);
        }
    }

    private void SetFieldEntityData(
        IField field,
        IEntityData entityData,
        EntityCopyCounter counter)
    {
        // All fields implement IEntitySink - so we'll always have an entity sink to access, despite not always setting RMS data.
        IEntitySink sink = (IEntitySink)field;

        // Determine if prior to the setting the data there is already an RMS entity (GIS) data
        var rmsEntity = sink.ContainsRmsEntity();

        // Only set the data if there is not RMS entity already for the field OR if the data is not RMS data. This is code
        // to prevent overwriting existing RMS data with demographic data (non RMS).
        //
        // examples:
        // RMS data being set on field with no RMS entity data:        rmsEntity=false   data=rms      (set data) <----- purpose of this service
        // RMS data being set on field with RMS entity data:           rmsEntity=true    data=rms      (prompt user)
        // Demographic data being set on field w/o RMS entity data     rmsEntity=false   data=static   (set data)
        // Demographic data being set on field w/ RMS entity data      rmsEntity=true    data=static   (overwrite RMS data, protects data integrity)
        //
        if (rmsEntity && entityData.IsRmsData)
        {
            // Only RMS data arriving on a field that already holds RMS data reaches the dialog.
            ShowEntityCopyConflictDialog(sink, entityData, counter);
        }
        else
        {
            // The other three combinations of RMS data and field content all use the
            // non-overwriting write.
            SetFieldEntitySinkDataWithoutOverwrite(sink, entityData, counter);
        }
    }

    private void SetFieldEntitySinkData(IEntitySink fieldSink, IEntityData entityData, EntityCopyCounter counter)
    {
        try
        {
            // The sink returns the section to focus; the counter keeps it only when a single
            // entity is being copied.
            var sectionIdToFocus = fieldSink.SetEntityData(entityData);
            counter.OnCopySuccess(sectionIdToFocus);
        }
        catch (Exception e)
        {
            counter.OnCopyError(e, "Error setting entity sink data");
        }
    }

    private void SetFieldEntitySinkDataWithoutOverwrite(IEntitySink fieldSink, IEntityData entityData, EntityCopyCounter counter)
    {
        try
        {
            // Same reporting as the overwriting write; only the sink call differs.
            var sectionIdToFocus = fieldSink.SetEntityDataWithoutOverwrite(entityData);
            counter.OnCopySuccess(sectionIdToFocus);
        }
        catch (Exception e)
        {
            counter.OnCopyError(e, "Error setting entity sink data");
        }
    }

    private void ShowEntityCopyConflictDialog(IEntitySink fieldSink, IEntityData entityData, EntityCopyCounter counter)
    {
        // The first callback writes with overwrite and the second reports a cancellation; the
        // choice decides the count, so completion may come after this method returns.
        _uiContext.DialogService.ShowEntityCopyConflictDialog(
            () => SetFieldEntitySinkData(fieldSink, entityData, counter),
            counter.OnCopyCancelled,
            entityData.MasterEntity,
            fieldSink);
    }

    private void ShowEntityListCopyConflictDialog(IEntitySink fieldSink, IEntityData entityData, EntityCopyCounter counter)
    {
        // Here the sink is the existing list item, not the list, so confirming overwrites that
        // item.
        _uiContext.DialogService.ShowEntityListCopyConflictDialog(
            () => SetFieldEntitySinkData(fieldSink, entityData, counter),
            counter.OnCopyCancelled,
            entityData.MasterEntity,
            fieldSink);
    }
}
