/*
 * Metadata for standard entity sections: it keeps a master index id, a central index id, other
 * external ids and a sealed flag. For master-index entities it also reports the section's link
 * state into the form's entity metadata collection, keyed by the section Id. InitializeParent
 * assigns a fresh central index id, which a loaded DTO may replace. The link becomes Linked
 * once a master index id is known, from stored data or from RMS entity data, and is Unlinked
 * otherwise.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public class StandardCompositeFieldMeta : BaseCompositeFieldMeta, IInternalStandardCompositeFieldMeta
    {
        private string _masterIndexId;
        private string _centralIndexId;
        private Dictionary<string, string> _otherIds;
        /// <summary>
        /// Nullable so an absent value stays absent when saved; IsSealed reads null as false.
        /// </summary>
        private bool? _isSealed;

        public StandardCompositeFieldMeta(
            IFieldContext fieldContext,
            MasterEntity? masterEntity
        ) : base(
            fieldContext,
            masterEntity
        )
        { }

        public override void InitializeParent(IInternalCompositeField parent)
        {
            base.InitializeParent(parent);
            InitializeIds();
        }

        public string MasterIndexId => _masterIndexId;

        public string CentralIndexId => _centralIndexId;

        public bool IsSealed => _isSealed ?? false;

        /// <summary>
        /// The collection may be null; the link-state methods then do nothing and GetEntityMetadata
        /// returns null.
        /// </summary>
        private IEntityMetadataCollection EntityMetadataCollection =>
            Parent.RootNode.GetEntityMetadataCollection();

        private bool IsMasterIndexEntity => MasterEntity.IsMasterIndexEntity();

        private bool HasMasterIndexId => !string.IsNullOrEmpty(_masterIndexId);

        private void InitializeIds()
        {
            // Only master-index sections get a central index id here; other sections keep null
            // unless a DTO supplies one.
            if (IsMasterIndexEntity)
            {
                _centralIndexId = NewId();
            }
        }

        public override void ResetToDefaultValue(IFormUpdateContext context)
        {
            // Unlinks the section from the index record but keeps its Id, central index id and
            // other ids.
            SetMasterIndexId(null, context);
            SetEntityLinkState(EntityLinkState.Unlinked, context);
        }

        public override void LoadDefaultValue(IFormUpdateContext context)
        {
            // Only registers the link state; the ids keep whatever InitializeParent or earlier
            // loading set.
            SetEntityLinkState(EntityLinkState.Unlinked, context);
        }

        protected override void FromDto(CompositeFieldMetaDto dto, IFormUpdateContext context)
        {
            base.FromDto(dto, context);
            if (dto.GetCentralIndexId() is { } centralIndexId)
            {
                SetCentralIndexId(centralIndexId, context);
            }
            SetMasterIndexId(dto.MasterIndexId, context);
            SetOtherIds(dto.GetOtherIdsExceptCentralIndexId(), context);
            SetIsSealed(dto.IsSealed, context);

            // Link state is set after the ids, so it is keyed by the loaded Id; a section without
            // a master index id keeps the state it already had.
            if (IsMasterIndexEntity && HasMasterIndexId)
            {
                SetEntityLinkState(EntityLinkState.Linked, context);
            }
        }

        protected override CompositeFieldMetaDto ToDto(NodeSaveOptions saveOptions)
        {
            var dto = new CompositeFieldMetaDto
            {
                Id = Id,
                MasterIndexId = _masterIndexId,
                IsSealed = _isSealed,
            };
            // Copyable saves leave out the central and other ids so a copy does not carry this
            // section's index identity, while the master index id and sealed flag are still
            // copied.
            if (!saveOptions.OnlyCopyable)
            {
                dto.AddCentralIndexId(_centralIndexId);
                dto.AddOtherIds(_otherIds);
            }
            return dto;
        }

        public void SetEntityData(IEntityData entity, IFormUpdateContext context)
        {
            if (IsMasterIndexEntity && entity.IsRmsData)
            {
                SetMasterIndexId(entity.Id, context);
                SetEntityLinkState(EntityLinkState.Linked, context);
            }
            else if (GetEntityMetadata() == null)
            {
                SetEntityLinkState(EntityLinkState.Unlinked, context);
            }
        }

        protected override void SetId(string id, IFormUpdateContext context)
        {
            // Metadata is keyed by Id, so the old entry is removed before the Id changes and a new
            // Unlinked entry is added under the new one; passing the same Id does nothing.
            if (!Equals(Id, id))
            {
                RemoveEntityLinkState(context);
                base.SetId(id, context);
                SetEntityLinkState(EntityLinkState.Unlinked, context);
                context.RecordChange();
            }
        }

        private void SetMasterIndexId(string masterIndexId, IFormUpdateContext context)
        {
            SetAndRecordChange(ref _masterIndexId, masterIndexId, context);
        }

        private void SetCentralIndexId(string centralIndexId, IFormUpdateContext context)
        {
            SetAndRecordChange(ref _centralIndexId, centralIndexId, context);
        }

        private void SetOtherIds(Dictionary<string, string> otherIds, IFormUpdateContext context)
        {
            SetAndRecordChange(ref _otherIds, otherIds, context);
        }

        private void SetIsSealed(bool? isSealed, IFormUpdateContext context)
        {
            // Raises the sealed-changed notification on any change, including between null and
            // false, which IsSealed reports the same way.
            if (_isSealed != isSealed)
            {
                _isSealed = isSealed;
                FireIsSealedChanged(context);
            }
        }

        public void RemoveEntityLinkState(IFormUpdateContext context)
        {
            // Does nothing for other entities or when no collection is available.
            if (IsMasterIndexEntity)
            {
                EntityMetadataCollection?.RemoveEntityMetadata(Id, context);
            }
        }

        public void SetEntityLinkState(EntityLinkState state, IFormUpdateContext context)
        {
            if (IsMasterIndexEntity)
            {
                EntityMetadataCollection?.SetEntityMetadata(Id, MasterEntity!.Value, state, context);
            }
        }

        public IEntityMetadata GetEntityMetadata()
        {
            return EntityMetadataCollection?.GetEntityMetadata(Id);
        }
    }
}
