/*
 * Tracks the entity workflows attached to composite fields in one master entity's sections of a
 * form. It also follows list sections as items are added or removed. Workflows are kept in a set
 * and subscribed to individually. Any change in a workflow, or in list membership, is re-raised
 * through FireChanged. That raises the internal event immediately within the update context and
 * the public StateChanged after the update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.Services.Internal.Generated;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow
{
    public class EntityWorkflowMonitor : IInternalEntityWorkflowMonitor
    {
        private readonly MasterEntity _masterEntity;
        /// <summary>
        /// The set means a workflow seen twice is stored once, and EntityWorkflows has no fixed
        /// order.
        /// </summary>
        private readonly ISet<IEntityWorkflow> _entityWorkflows = new HashSet<IEntityWorkflow>();
        public event EventHandler StateChanged;
        public event InternalUpdateEvent<IFormUpdateContext, MasterEntity> InternalStateChanged;

        public EntityWorkflowMonitor(IFormInternal form, MasterEntity entity)
        {
            _masterEntity = entity;

            // Only sections bound to this exact entity are considered, and the list is
            // materialised so it can be filtered twice below.
            var sections = form.Sections.Where(x => x.MasterEntity == entity).ToList();

            // Top-level sections that are themselves composite fields contribute their workflows
            // directly.
            sections.OfType<IInternalCompositeField>().ForEach(AddWorkflow);

            foreach (var listSection in sections.OfType<IInternalListSection>())
            {
                listSection.InternalItemAdded += ListSectionOnItemAdded;
                listSection.InternalItemRemoved += ListSectionOnItemRemoved;

                // A list section with no children yet is still subscribed above, so items added
                // later are picked up.
                if (listSection.Children is null) continue;
                listSection.Children.OfType<IInternalCompositeField>().ForEach(AddWorkflow);
            }
        }

        public MasterEntity MasterEntity => _masterEntity;

        /// <summary>
        /// A new list is built on every call, so callers get a snapshot that later additions or
        /// removals do not alter.
        /// </summary>
        public IReadOnlyList<IEntityWorkflow> EntityWorkflows => _entityWorkflows.ToList();

        private void ListSectionOnItemRemoved(IFormUpdateContext context, IInternalCompositeField e)
        {
            RemoveWorkflow(e);
            FireChanged(context);
        }

        private void ListSectionOnItemAdded(IFormUpdateContext context, IInternalCompositeField e)
        {
            AddWorkflow(e);
            FireChanged(context);
        }

        private void AddWorkflow(IInternalCompositeField entityField)
        {
            var entityWorkflow = entityField.EntityWorkflowInternal;
            // Fields without a workflow are ignored, both here and in RemoveWorkflow, so adding or
            // removing them changes nothing tracked.
            if (entityWorkflow is null) return;

            entityWorkflow.InternalStateChanged += FireChanged;
            _entityWorkflows.Add(entityWorkflow);
        }

        private void RemoveWorkflow(IInternalCompositeField entityField)
        {
            var entityWorkflow = entityField.EntityWorkflowInternal;
            if (entityWorkflow is null) return;

            entityWorkflow.InternalStateChanged -= FireChanged;
            _entityWorkflows.Remove(entityWorkflow);
        }

        /// <summary>
        /// The internal event is fired within the current update context, passing the entity. The
        /// public StateChanged is deferred until after the update, with this monitor as sender.
        /// </summary>
        private void FireChanged(IFormUpdateContext context)
        {
            context.FireEvent(InternalStateChanged, _masterEntity);
            context.FireEventPostUpdate(StateChanged, this);
        }
    }
}
