/*
 * Tracks every entity workflow that belongs to one master entity across a form's sections, and
 * raises a change whenever one of them changes or a list row is added or removed. Workflows are
 * gathered once in the constructor, then kept in step through the list sections' item events. Each
 * change goes out twice through the form update context: the internal event during the update and
 * the public StateChanged after it.
 */
namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow;

using Core.Configuration.Models.Shared;
using Core.DataModel.Services.Base.Form.Entity;
using Core.DataModel.Services.Base.Form.Field;
using Core.DataModel.Services.Base.Form.Node;
using Core.DataModel.Services.Base.Form.Section;
using Core.DataModel.Services.Base.Updates;
using Core.DataModel.Services.Form.Entity;
using Core.DataModel.Services.Form.Field;
using Core.DataModel.Services.Form.Section;
using Infrastructure.Util.Extensions;
using Internal;

public class EntityWorkflowMonitor : IInternalEntityWorkflowMonitor
{
    private readonly MasterEntity _masterEntity;

    private readonly ISet<IEntityWorkflow> _entityWorkflows = new HashSet<IEntityWorkflow>();
    public event EventHandler StateChanged;
    public event InternalUpdateEvent<IFormUpdateContext, MasterEntity> InternalStateChanged;

    public EntityWorkflowMonitor(IFormInternal form, MasterEntity entity)
    {
        _masterEntity = entity;

        // find all entity sections with the entity type we are monitoring
        List<ISection> entitySections = form.Sections.Where(x => x.MasterEntity == entity).ToList();

        // add all workflows
        entitySections.OfType<IInternalCompositeField>().ForEach(AddWorkflow);

        // find all list sections and add listeners for when entities are added/removed
        foreach (IInternalListSection section in entitySections.OfType<IInternalListSection>())
        {
            section.InternalItemAdded += ListSectionOnItemAdded;
            section.InternalItemRemoved += ListSectionOnItemRemoved;

            // add all workflows
            IReadOnlyCollection<IListFieldItem> rows = section.Children;

            // Children may be null, in which case the section only gets the subscription.
            rows?.OfType<IInternalCompositeField>().ForEach(AddWorkflow);
        }
    }

    public MasterEntity MasterEntity => _masterEntity;

    /// <summary>
    /// Returns a new list on each call, so callers can iterate it while workflows are added or
    /// removed.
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
        IInternalEntityWorkflow entityWorkflow = entityField.EntityWorkflowInternal;

        // Fields without a workflow are skipped, and the set ignores a workflow it already holds.
        if (entityWorkflow != null)
        {
            entityWorkflow.InternalStateChanged += FireChanged;
            _entityWorkflows.Add(entityWorkflow);
        }
    }

    private void RemoveWorkflow(IInternalCompositeField entityField)
    {
        IInternalEntityWorkflow entityWorkflow = entityField.EntityWorkflowInternal;

        if (entityWorkflow != null)
        {
            entityWorkflow.InternalStateChanged -= FireChanged;
            _entityWorkflows.Remove(entityWorkflow);
        }
    }

    private void FireChanged(IFormUpdateContext context)
    {
        // The internal event fires within the current update, while StateChanged is queued to run
        // after it, with this monitor as sender so FormEntityWorkflowMonitor can read its
        // MasterEntity.
        context.FireEvent(InternalStateChanged, _masterEntity);
        context.FireEventPostUpdate(StateChanged, this);
    }
}
