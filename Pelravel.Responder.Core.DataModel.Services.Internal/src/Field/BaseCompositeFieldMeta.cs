/*
 * Keeps identifying metadata for a composite field, chiefly an id, and reads and writes it as a
 * CompositeFieldMetaDto at the binding's RecordMetaPath inside a JSON record. InitializeParent
 * gives the field a fresh GUID id. LoadValues may replace that id with one stored in the record,
 * and afterwards there is always a non-empty id. Derived classes supply the DTO content,
 * default-value handling and any sealed state, and call FireIsSealedChanged and SetAndRecordChange
 * when their own state changes.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Newtonsoft.Json.Linq;
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public abstract class BaseCompositeFieldMeta : IInternalCompositeFieldMeta
    {
        protected IInternalCompositeField? Parent;

        private string? _id;

        public event InternalUpdateEvent<IFormUpdateContext>? InternalIsSealedChanged;
        public event EventHandler? IsSealedChanged;

        protected IFieldContext FieldContext { get; }

        protected IJsonPathUtils PathUtils => FieldContext.PathUtils;

        protected BaseCompositeFieldMeta(IFieldContext fieldContext, MasterEntity? masterEntity)
        {
            FieldContext = fieldContext;
            MasterEntity = masterEntity;
        }

        public string? Id => _id;

        public abstract void ResetToDefaultValue(IFormUpdateContext context);
        
        public abstract void LoadDefaultValue(IFormUpdateContext context);

        public virtual void InitializeParent(IInternalCompositeField parent)
        {
            Parent = parent;
            // The id is assigned directly rather than through SetId, so no change is recorded and
            // no override reacts.
            _id = NewId();
        }

        public void LoadValues(JToken root, IRecordBinding binding, IFormUpdateContext context)
        {
            // With no meta path nothing is read, but EnsureIdSet still runs so the field never
            // ends up without an id.
            if (binding.RecordMetaPath is { } path)
            {
                // When no object is found at the path, the id set by InitializeParent stays in
                // place.
                if (PathUtils.LoadObject<CompositeFieldMetaDto>(root, path) is {} dto)
                {
                    FromDto(dto, context);
                }
                
            }

            EnsureIdSet(context);
        }

        protected virtual void FromDto(CompositeFieldMetaDto dto, IFormUpdateContext context)
        {
            // A DTO with a null id leaves the current id unchanged rather than clearing it.
            if (dto.Id is {} id)
            {
                SetId(id, context);
            }
        }
            
        private void EnsureIdSet(IFormUpdateContext context)
        {
            // An empty string also counts as unset, so a stored empty id is replaced by a new
            // GUID.
            if (string.IsNullOrEmpty(Id))
            {
                SetId(NewId(), context);
            }
        }

        /// <summary>
        /// The base version stores the id without recording a change; overrides can add change
        /// recording.
        /// </summary>
        protected virtual void SetId(string id, IFormUpdateContext context)
        {
            _id = id;
        }

        public void SaveValues(JToken root, IRecordBinding binding, NodeSaveOptions saveOptions)
        {
            // Without a meta path nothing is written, so metadata reaches the record only for
            // bindings that name a path.
            if (binding.RecordMetaPath is { } path)
            {
                var dto = ToDto(saveOptions);
                PathUtils.SaveObject(root, path, dto);
            } 
        }

        protected abstract CompositeFieldMetaDto ToDto(NodeSaveOptions saveOptions);

        public virtual void Activate(IFormUpdateContext context)
        {
        }

        public virtual void Deactivate(IFormUpdateContext context)
        {
        }

        protected static string NewId()
        {
            return Guid.NewGuid().ToString();
        }

        protected void FireIsSealedChanged(IFormUpdateContext context)
        {
            // Internal listeners are notified through the context right away, while
            // IsSealedChanged is queued to fire after the update finishes.
            context.FireEvent(InternalIsSealedChanged);
            context.FireEventPostUpdate(IsSealedChanged, this);
        }

        protected MasterEntity? MasterEntity { get; }

        /// <summary>
        /// Uses static object.Equals, so two nulls count as equal; for example, storing 5 over 5
        /// returns false and records no change, while storing 6 assigns it, records a change and
        /// returns true.
        /// </summary>
        protected static bool SetAndRecordChange<T>(ref T storage, T value, IFormUpdateContext context)
        {
            if (!Equals(storage, value))
            {
                storage = value;
                context.RecordChange();
                return true;
            }

            return false;
        }
    }
}
