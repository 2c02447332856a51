/*
 * Runs a background entity search for a composite form field and tracks whether the field is
 * complete with respect to that search. Activate subscribes to the field's value and mode changes
 * and to the root node's entity metadata. Those handlers decide whether to schedule this pending
 * task. TryExecuteAsync then builds a query from the field's entity data, runs it and stores the
 * results. State changes go through the root node's Edit, which recalculates completeness after
 * each action. The metadata link state overrides searching: Linked or Dismissed stop the task and
 * count as complete, while results with a positive total count leave the field incomplete.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity
{
    public class EntitySearch : BasePendingTask, IInternalEntitySearch
    {
        /// <summary>
        /// Resolved through the culture service and used as the message of the required-incomplete
        /// issue.
        /// </summary>
        private readonly LocaleAwareResource _errorMessage;
        private readonly ILogger<EntitySearch> _logger;
        private readonly IEntitySearchService _searchService;
        private readonly ISearchableEntityBindings _searchableEntityBindings;
        /// <summary>
        /// Null until Activate. Lock falls back to this object while it is null, but the search and
        /// edit paths dereference it.
        /// </summary>
        private IInternalCompositeField _field;
        private IEntityMetadataCollection _metaData;
        /// <summary>
        /// Starts as Unlinked, so metadata that is absent or Unlinked on activation changes nothing
        /// in SetEntityLinkState.
        /// </summary>
        private EntityLinkState _linkState;
        private EntitySearchState _state;
        /// <summary>
        /// Holds the last query whose search finished. A new query equal to it is not searched
        /// again.
        /// </summary>
        private IEntitySearchQuery _query;
        private IEntitySearchResults _results;
        /// <summary>
        /// Starts false. With state None and no results, CalculateIsComplete returns true, so the
        /// RecalculateCompleteness call in Activate flips it and fires the completeness events.
        /// </summary>
        private bool _isComplete;
        /// <summary>
        /// Non-null only while the search is incomplete.
        /// </summary>
        private IIssue _searchIssue;

        public EntitySearch(
            ILogger<EntitySearch> logger,
            IEntitySearchService searchService,
            ISearchableEntityBindings searchableEntityBindings,
            ICultureService cultureService) : base(logger)
        {
            _logger = logger;
            _searchService = searchService;
            _searchableEntityBindings = searchableEntityBindings;
            _linkState = EntityLinkState.Unlinked;
            _errorMessage = new LocaleAwareResource(cultureService, () => Resources.DataModel_EntitySearchErrorMessage);
        }

        public event EventHandler StateChanged;
        public event InternalUpdateEvent<IFormUpdateContext> InternalStateChanged;
        public event EventHandler CompleteStatusChanged;
        public event InternalUpdateEvent<IFormUpdateContext> InternalCompleteStatusChanged;

        public EntitySearchState State
        {
            // Uses the root node's lock once a field is attached, so reads synchronise with form
            // edits.
            get { lock (Lock) return _state; }
        }

        public bool IsComplete
        {
            get { lock (Lock) return _isComplete; }
        }

        public IEntitySearchResults Results
        {
            get { lock (Lock) return _results; }
        }

        public IIssue SearchIssue
        {
            get { lock (Lock) return _searchIssue; }
        }

        /// <summary>
        /// The handlers are subscribed before the first search check. Metadata is then applied, so
        /// an already linked or dismissed entity cancels the search that was just scheduled.
        /// Completeness is computed last, from the resulting state.
        /// </summary>
        public void Activate(IInternalCompositeField field, IFormUpdateContext context)
        {
            _field = field;
            _metaData = _field.RootNode.GetEntityMetadataCollection();

            _field.InternalValueChanged += FieldOnInternalValueChanged;
            _field.InternalModeChanged += FieldOnInternalModeChanged;
            _metaData.InternalUpdated += MetaDataOnInternalUpdated;

            StartSearchIfRequired(context);
            MetaDataOnInternalUpdated(context);
            RecalculateCompleteness(context);
        }

        /// <summary>
        /// Only unsubscribes the handlers. Any pending or running search is left as it is. This is
        /// harmless when Activate was never called.
        /// </summary>
        public void Deactivate()
        {
            if (_field != null)
            {
                _field.InternalValueChanged -= FieldOnInternalValueChanged;
                _field.InternalModeChanged -= FieldOnInternalModeChanged;
            }
            if (_metaData != null)
            {
                _metaData.InternalUpdated -= MetaDataOnInternalUpdated;
            }
        }

        public void Delete(IFormUpdateContext context)
        {
            // The context is not used. Cancelling the task is all that deletion does here.
            CancelExecutingAndSetObsolete();
        }

        /// <summary>
        /// Linked and Dismissed block new searches. Every other state allows them.
        /// </summary>
        private bool IsStateSearchable =>
            State is EntitySearchState.Linked or EntitySearchState.Dismissed ? false : true;

        /// <summary>
        /// The field must be editable, populated and not at its default, and the root node must
        /// have been activated for editing.
        /// </summary>
        private bool IsFieldSearchable => ((IField)_field).IsEditable && _field.IsPopulated && !_field.IsDefault &&
                                          _field.RootNodeInternal.ActivationReason == ActivationReason.Edit;

        private object Lock => _field?.RootNodeInternal.Lock ?? this;

        protected override async Task<ExecutionResult> TryExecuteAsync(System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                // No longer priority
                SetPriority(SchedulePriority.Normal);

                // Try to create query
                var data = _field.GetEntityData();
                // If the field's data lacks what a query needs, the state returns to None and the
                // previous query and results are dropped.
                if (_searchService.TryCreateQuery(data, out var query))
                {
                    // Set query created state
                    bool queryChanged = false;
                    Edit(context =>
                    {
                        // Comparing with the last completed query avoids repeat searches. If the
                        // same data is rescheduled, the state stays put and no search runs.
                        if (!query.Equals(_query))
                        {
                            queryChanged = true;
                            SetState(EntitySearchState.Searching, context);
                        }
                    });

                    // If query did not need changing, don't search.
                    if (queryChanged)
                    {
                        // Perform search
                        var results = await query.SearchAsync(cancellationToken);

                        // Set results state
                        Edit(context =>
                        {
                            // The results are stored even if the link state changed during the
                            // search. The state only moves to SearchComplete from Searching or
                            // Failed, so a Linked or Dismissed state set meanwhile is kept.
                            _query = query;
                            _results = results;
                            if (State is EntitySearchState.Searching or EntitySearchState.Failed)
                            {
                                SetState(EntitySearchState.SearchComplete, context);
                            }
                        });
                    }
                }
                else
                {
                    // Unable to create query due to missing parameters
                    Edit(ClearSearch);
                }

                return ExecutionResult.Success;
            }
            catch (OperationCanceledException)
            {
                // Search cancelled as it is no longer required
                return ExecutionResult.Success;
            }
            catch (Exception)
            {
                // This overload opens its own edit. _query is not updated on failure, so the same
                // query will search again on the next run.
                SetState(EntitySearchState.Failed);
                return ExecutionResult.Failure;
            }
        }

        /// <summary>
        /// Clearing _query means the next query created counts as changed and triggers a search.
        /// </summary>
        private void ClearSearch(IFormUpdateContext context)
        {
            SetState(EntitySearchState.None, context);
            _query = null;
            _results = null;
        }

        /// <summary>
        /// Used where no update context is at hand. The wrapping Edit also recalculates
        /// completeness.
        /// </summary>
        private void SetState(EntitySearchState state)
        {
            Edit(context => SetState(state, context));
        }

        /// <summary>
        /// Events fire only on an actual change. The internal event goes through the context and
        /// the public one after the update.
        /// </summary>
        private void SetState(EntitySearchState state, IFormUpdateContext context)
        {
            if (_state != state)
            {
                _state = state;
                context.FireEvent(InternalStateChanged);
                context.FireEventPostUpdate(StateChanged, this);
            }
        }

        private void FieldOnInternalValueChanged(IFormUpdateContext context)
        {
            // Only changes to bindings that act as search parameters reschedule the search, so
            // unrelated edits leave it alone.
            if (IsRelevantChange(context.EntityChanges))
            {
                StartSearchIfRequired(context);
            }
            else
            {
                _logger.LogDebug("Not searching change {binding}", context.EntityChanges?.FirstOrDefault());
            }
        }

        private void MetaDataOnInternalUpdated(IFormUpdateContext context)
        {
            // A field with no metadata entry is treated as Unlinked.
            var metaData = _metaData.GetEntityMetadata(_field.ID);
            SetEntityLinkState(metaData?.LinkedState ?? EntityLinkState.Unlinked, context);
        }

        private void SetEntityLinkState(EntityLinkState state, IFormUpdateContext context)
        {
            if (!Equals(_linkState, state))
            {
                _linkState = state;
                switch (state)
                {
                    case EntityLinkState.Linked:
                        SetState(EntitySearchState.Linked, context);
                        // The state is set before cancelling. TryExecuteAsync only moves Searching
                        // or Failed to SearchComplete, so Linked survives a search that is already
                        // finishing.
                        CancelExecutingAndSetNotPending();
                        break;
                    case EntityLinkState.Unlinked:
                        // When unlinked, the state returns to SearchComplete if earlier results
                        // are kept, otherwise to None. A search is then requested at high
                        // priority.
                        SetState(Results == null ? EntitySearchState.None : EntitySearchState.SearchComplete, context);
                        StartSearchIfRequired(context, true);
                        break;
                    case EntityLinkState.Dismissed:
                        CancelExecutingAndSetNotPending();
                        SetState(EntitySearchState.Dismissed, context);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(state), state, null);
                }
                RecalculateCompleteness(context);
            }
        }

        private void FieldOnInternalModeChanged(IFormUpdateContext context)
        {
            // A mode change can alter IsFieldSearchable, so it is re-evaluated and any search gets
            // high priority.
            StartSearchIfRequired(context, true);
        }

        private void StartSearchIfRequired(IFormUpdateContext context, bool isPriority = false)
        {
            // Does nothing while Linked or Dismissed. Otherwise it either schedules a search,
            // cancelling any running one, or cancels and clears the search when the field no
            // longer qualifies.
            if (IsStateSearchable)
            {
                if (IsFieldSearchable)
                {
                    if (isPriority)
                    {
                        // High priority lasts only until the next execution, which resets it to
                        // Normal at its start.
                        SetPriority(SchedulePriority.High);
                    }
                    CancelExecutingAndSetPending(true);
                }
                else
                {
                    CancelExecutingAndSetNotPending();
                    ClearSearch(context);
                }
            }
        }

        private bool IsRelevantChange(ISet<IBinding> entityChanges)
        {
            return _searchableEntityBindings.IsSearchableParameter(entityChanges);
        }

        private void Edit(Action<IFormUpdateContext> action)
        {
            // Every action runs inside the root node's edit, followed by a completeness
            // recalculation, so completeness always reflects the latest state.
            _field.RootNodeInternal.Edit(context =>
            {
                action(context);
                RecalculateCompleteness(context);
            });
        }

        private void RecalculateCompleteness(IFormUpdateContext context)
        {
            var isComplete = CalculateIsComplete();
            if (_isComplete != isComplete)
            {
                _isComplete = isComplete;
                // The issue is rebuilt only when completeness flips. It names the stages that the
                // form blocks while an entity search is incomplete.
                _searchIssue = _isComplete ? null : Issue.RequiredIncomplete(_errorMessage, GetBlockedStageForForm());
                context.FireEvent(InternalCompleteStatusChanged);
                context.FireEventPostUpdate(CompleteStatusChanged, this);
            }
        }

        private Configuration.Models.Agency.Forms.Body.Mode.CompletenessStage GetBlockedStageForForm()
        {
            return _field.RootNodeInternal.FormInfo.BlockedStagesForIncompleteEntitySearch;
        }

        private bool CalculateIsComplete()
        {
            // Example: SearchComplete with a total count of 3 gives false. A total count of 0, or
            // no results at all, gives true.
            switch (_state)
            {
                case EntitySearchState.Linked:
                case EntitySearchState.Dismissed:
                    return true;
                default:
                    return _results is not { TotalCount: > 0 };
            }
        }

        public void Dispose()
        {
            // Unsubscribes first so that no handler runs against a disposed issue.
            Deactivate();
            SearchIssue?.Dispose();
        }
    }
}
