/*
 * Represents one entry of a list field as a record-typed composite field. It keeps a set of
 * associations: choice fields that currently select this item and register themselves with it.
 * `Delete` only raises `DeleteRequested`, so the actual removal is left to the subscriber. Once
 * the item is removed, `OnRemoved` tells each association, deletes the entity search, drops entity
 * link state and unhooks workflow bindings. `GetEntityData` and `GetMasterEntity` depend on the
 * parent being a `ListField` that names a master entity. The association list and the entity-data
 * build are guarded by `RootLock`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public sealed class ListFieldItem : BaseRecordCompositeField, IInternalListFieldItem
    {
        /// <summary>
        /// Choice fields that have this item selected. Reads and writes go through `RootLock`, and
        /// each field appears at most once.
        /// </summary>
        private readonly List<IInternalListItemAssociation> _associations;

        public event EventHandler DeleteRequested;

        public ListFieldItem(IFieldContext context, IListItemFieldConfig fieldConfig,
                          IInternalRootNode rootNode, IInternalNode parentNode)
            : base(context.LoggerFactory.CreateLogger<ListFieldItem>(), context, fieldConfig,
                DataType.Record)
        {
            _associations = new List<IInternalListItemAssociation>();

            // Parent and root are set before the labels are built, because `GetTitle` and
            // `GetSubtitle` are handed this item.
            InitialiseParentAndRoot(parentNode, rootNode);

            Title = fieldConfig.GetTitle(this);
            Subtitle = fieldConfig.GetSubtitle(this);
        }

        public IDynamicLabel Title { get; }
        public IDynamicLabel Subtitle { get; }

        public IReadOnlyList<IListItemAssociation> Associations
        {
            get
            {
                lock (RootLock)
                {
                    // Returns a copied list, so callers can enumerate it after the lock is
                    // released.
                    return _associations.OfType<IListItemAssociation>().ToList();
                }
            }
        }

        public void Delete()
        {
            // No removal happens here; with no subscriber the call does nothing.
            DeleteRequested?.Invoke(this, EventArgs.Empty);
        }

        public void OnRemoved(IFormUpdateContext context)
        {
            // Iterates over a copy, because a handler may unregister itself during the callback
            // and change `_associations`. For example, a single-select choice clears its value
            // when told.
            _associations.ToList().ForEach(x => x.OnAssociatedListItemDeleted(this, context));

            InternalEntitySearch?.Delete(context);

            StandardMeta?.RemoveEntityLinkState(context);

            UnRegisterWorkflowBindingsWithParent();
        }

        public void UpdateFromToken(IFormUpdateContext context, JToken token, BindingType bindingType,
                                      NodeLoadOptions loadOptions)
        {
            LoadValue(token, bindingType, loadOptions, context);
        }

        public void RegisterAssociation(IInternalListItemAssociation field)
        {
            lock (RootLock)
            {
                // A repeated registration is ignored.
                if (!_associations.Contains(field))
                {
                    _associations.Add(field);
                }
            }
        }

        public void UnRegisterAssociation(IInternalListItemAssociation field)
        {
            lock (RootLock)
            {
                // Unregistering a field that was never registered is a no-op.
                if (_associations.Contains(field))
                {
                    _associations.Remove(field);
                }
            }
        }

        public override void RecalculateEffectiveMode(IFormUpdateContext context)
        {
            // When the parent exposes an effective mode, it is combined with this item's intrinsic
            // mode. Otherwise the intrinsic mode is used as it is.
            if (ParentNode is IHasEffectiveMode effectiveModeContainer)
            {
                var parentFieldMode = effectiveModeContainer.EffectiveMode;
                SetEffectiveMode(FieldMode.CalculateEffectiveListItemMode(parentFieldMode, IntrinsicMode), context);
            }
            else
            {
                SetEffectiveMode(IntrinsicMode, context);
            }
        }

        public override IEntityData GetEntityData()
        {
            lock (RootLock)
            {
                // Yields null unless the parent is a `ListField` with a master entity.
                if (ParentNode is ListField parentListField)
                {
                    if (parentListField.MasterEntity.HasValue)
                    {
                        var jObject = new JObject();
                        SaveValue(jObject, BindingType.Entity);

                        // When `ContainsRmsEntity` holds, the data is keyed by `MasterIndexId` and
                        // flagged as an association; otherwise it is keyed by the item's own `ID`.
                        bool isAssociation = ContainsRmsEntity();
                        return new EntityData(isAssociation ? MasterIndexId : ID, parentListField.MasterEntity.Value,
                            isAssociation, jObject);
                    }
                }
                return null;
            }
        }

        public override MasterEntity? GetMasterEntity()
        {
            // Null when the parent is not a `ListField` or has no master entity.
            return (ParentNode as ListField)?.MasterEntity;
        }

        public override void Dispose()
        {
            // The item's own labels are disposed before the base cleanup runs.
            Title?.Dispose();
            Subtitle?.Dispose();

            base.Dispose();
        }
    }
}
