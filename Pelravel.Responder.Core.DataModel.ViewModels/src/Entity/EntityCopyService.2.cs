/*
 * Copies entity data into form fields. It routes each item by the kind of field it targets and
 * reports every outcome to an EntityCopyCounter built by one of the two public entry points. The
 * single-field entry point builds a counter that expects one result and has no completion action.
 * The bulk entry point expects one result per item and carries the caller's completion action. If
 * the target already holds RMS data, or a list already has a matching item, a conflict dialog
 * opens; its confirm callback overwrites and its cancel callback reports a cancellation.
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

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    public class EntityCopyService : IEntityCopyService
    {
        private readonly ILogger<EntityCopyService> _logger;
        /// <summary>
        /// Every counter receives this context, and its DialogService shows the conflict prompts.
        /// </summary>
        private readonly IUiContext _uiContext;
        
        public EntityCopyService(ILogger<EntityCopyService> logger, IUiContext uiContext)
        {
            _logger = logger;
            _uiContext = uiContext;
        }

        public void SetEntityData(IField field, IEntityData entityData)
        {
            EntityCopyCounter counter = new EntityCopyCounter(_logger, _uiContext, 1, null);
            SetEntityData(field, entityData, counter);
        }
        
        public void SetEntityData(IDictionary<MasterEntity, IEntitySink> entitySinks, IReadOnlyList<IEntityData> entityData, Action<string> completeAction)
        {
            // The expected count equals the number of items, so three items give a counter built
            // with 3. Each item then takes one of the paths below, ending in a counter call or a
            // conflict dialog.
            EntityCopyCounter counter = new EntityCopyCounter(_logger, _uiContext, entityData.Count, completeAction);
            if (entityData.Count > 0)
            {
                SetEntityData(entitySinks, entityData, counter);
            }
            else
            {
                // An empty list has nothing to iterate, so one success with a null result is
                // reported directly and the counter is still notified.
                counter.OnCopySuccess(null);
            }
        }

        private void SetEntityData(IDictionary<MasterEntity, IEntitySink> entitySinks, IReadOnlyList<IEntityData> entityData, EntityCopyCounter counter)
        {
            foreach (var data in entityData)
            {
                // An item whose master entity has no registered sink is reported as cancelled
                // rather than skipped, so it still produces a counter call.
                if (entitySinks.ContainsKey(data.MasterEntity))
                {
                    // The cast uses as, so a sink that is not an IField arrives as null. Reading
                    // IsEditable then throws, and the catch in the called method reports it
                    // through OnCopyError.
                    SetEntityData(entitySinks[data.MasterEntity] as IField, data, counter);
                }
                else
                {
                    counter.OnCopyCancelled();
                }
            }
        }
        
        /// <summary>
        /// IListField is tested before IListFieldItem, so an object implementing both takes the
        /// list path. A non-editable field gets a warning instead of a copy. Any exception thrown
        /// while routing becomes one OnCopyError call.
        /// </summary>
        private void SetEntityData(IField field, IEntityData entityData, EntityCopyCounter counter)
        {
            try
            {
                if (field.IsEditable)
                {
                    if (field is IListField listField)
                    {
                        SetListEntityData(listField, entityData, counter);
                    }
                    else if (field is IListFieldItem listFieldItem)
                    {
                        SetListItemEntityData(listFieldItem, entityData, counter);
                    }
                    else
                    {
                        SetFieldEntityData(field, entityData, counter);
                    }
                }
                else
                {
                    counter.OnCopyWarning("Error setting entity data - Field is not editable");
                }
            }
            catch (Exception ex)
            {
                counter.OnCopyError(ex, "Error setting entity data");
            }
        }

        private void SetListItemEntityData(IListFieldItem field, IEntityData entityData, EntityCopyCounter counter)
        {
            // The parent node is cast directly, so a parent that is not an IEntitySink, or at the
            // next branch not an IListField, throws InvalidCastException. The caller's catch
            // reports that exception as an error.
            IEntitySink parentList = (IEntitySink)field.ParentNode;
            // If the parent list already holds this entity id, the copy is handled at list level,
            // where an item with a matching MasterIndexId raises the list conflict dialog.
            // Otherwise the data is written into this item.
            if (parentList.ContainsRmsEntity(entityData.Id))
            {
                SetListEntityData((IListField)field.ParentNode, entityData, counter);
            }
            else
            {
                SetFieldEntityData(field, entityData, counter);
            }
        }

        private void SetListEntityData(IListField field, IEntityData entityData, EntityCopyCounter counter)
        {
            IEntitySink sink = (IEntitySink)field;
            // This is the first item whose MasterIndexId equals the incoming Id, or null when no
            // item matches.
            IListFieldItem sinkItem = field.Contents.FirstOrDefault(x => x.MasterIndexId == entityData.Id);
            if (sinkItem != null)
            {
                // A matching item is offered for overwrite through the list conflict dialog. With
                // no match, the entity is written to the list sink itself using the overwriting
                // SetEntityData.
                ShowEntityListCopyConflictDialog((IEntitySink)sinkItem, entityData, counter);
            }
            else
            {
                SetFieldEntitySinkData(sink, entityData, counter);
            }
        }
        
        private void SetFieldEntityData(IField field, IEntityData entityData, EntityCopyCounter counter)
        {
            IEntitySink sink = (IEntitySink)field;
            // The dialog appears only when both sides are RMS: the sink already holds an RMS
            // entity and the incoming data is RMS data. Any other case, such as non-RMS data going
            // into a sink that holds RMS data, uses the non-overwriting set.
            if (sink.ContainsRmsEntity() && entityData.IsRmsData)
            {
                ShowEntityCopyConflictDialog(sink, entityData, counter);
            }
            else
            {
                SetFieldEntitySinkDataWithoutOverwrite(sink, entityData, counter);
            }
        }

        private void SetFieldEntitySinkData(IEntitySink fieldSink, IEntityData entityData, EntityCopyCounter counter)
        {
            try
            {
                // The sink returns a JSON string, which is passed unchanged to the counter as the
                // success result.
                string jsonResult = fieldSink.SetEntityData(entityData);
                counter.OnCopySuccess(jsonResult);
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
                // This differs from SetFieldEntitySinkData only in calling
                // SetEntityDataWithoutOverwrite on the sink.
                string jsonResult = fieldSink.SetEntityDataWithoutOverwrite(entityData);
                counter.OnCopySuccess(jsonResult);
            }
            catch (Exception e)
            {
                counter.OnCopyError(e, "Error setting entity sink data");
            }
        }

        private void ShowEntityCopyConflictDialog(IEntitySink fieldSink, IEntityData entityData, EntityCopyCounter counter)
        {
            // Confirming runs SetFieldEntitySinkData, which overwrites, and cancelling calls
            // OnCopyCancelled. This item's counter call therefore happens only through one of
            // these callbacks.
            _uiContext.DialogService.ShowEntityCopyConflictDialog(() => SetFieldEntitySinkData(fieldSink, entityData, counter), counter.OnCopyCancelled, entityData.MasterEntity, fieldSink);
        }

        private void ShowEntityListCopyConflictDialog(IEntitySink fieldSink, IEntityData entityData, EntityCopyCounter counter)
        {
            // The list version passes the matching list item as the sink, not the list.
            _uiContext.DialogService.ShowEntityListCopyConflictDialog(() => SetFieldEntitySinkData(fieldSink, entityData, counter), counter.OnCopyCancelled, entityData.MasterEntity, fieldSink);
        }
    }
}
