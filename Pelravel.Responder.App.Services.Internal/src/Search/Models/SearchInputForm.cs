/*
 * Form that collects the inputs for one search type and turns them into a search. The factory
 * builds an unsubmitted search from the form. Callers can attach an incident key, read the entity
 * data taken from fields bound to incident data, and ask the destination evaluator which
 * destinations the current values select. The condition for linking to the current incident is
 * created against the form's root node. It is activated and deactivated together with the form, in
 * mirrored order, so it only evaluates while the form's nodes are active. Reads that depend on
 * field values take the form's Lock.
 */
using Pelravel.Responder.App.Services.Internal.Search.Factories;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.App.Services.Internal.Search.Models.Destinations;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public partial class SearchInputForm : BaseEditableForm<IInternalField, IField>, ISearchInputFormInternal
{
    private readonly ISearchFactory _searchFactory;
    private readonly IFeatureService _featureService;
    private readonly SearchDestinationEvaluator _destinationConfigEvaluator;

    private ICadIncidentKey? _incidentKeyForSearch;

    public SearchInputForm(SearchInputFormSpec formSpec, IReadOnlyCollection<IInternalField> children, SearchType searchType, ISearchFactory searchFactory, IFeatureService featureService, IExpressionEvaluator expressionEvaluator, IPredicateFactory predicateFactory, ILogger<SearchInputForm> logger) : base(formSpec, children, expressionEvaluator, logger)
    {
        _searchFactory = searchFactory;
        _featureService = featureService;
        // The evaluator gets both the spec and this form, so destination rules are checked against
        // live field values every time Evaluate is called.
        _destinationConfigEvaluator = new(predicateFactory, formSpec, this);
        SearchType = searchType;
        MasterEntity = formSpec.MasterEntity;
        EffectiveMode = new FieldMode(FormMode.Optional);
        // Computed once from every destination in every destination group, whatever their
        // conditions. By contrast, RequiresStateLinkAuthenticatedDestination below is evaluated
        // again on each read.
        HasAnyStateLinkAuthenticatedDestination = formSpec.Destinations.SelectMany(x => x.Destinations).Any(featureService.RequiresStateLinkAuthentication);
        LinkToCurrentCadIncidentCondition = predicateFactory.CreatePredicate(formSpec.LinkToCurrentCadIncidentCondition, RootNode);
    }

    /// <summary>
    /// Ready to search exactly when the base form reports that nothing blocks it.
    /// </summary>
    public bool IsCompleteForSearch => !IsBlocked;
    public ICadIncidentKey? IncidentKey => _incidentKeyForSearch;

    public SearchType SearchType { get; }
    public bool HasAnyStateLinkAuthenticatedDestination { get; }
    public ICondition LinkToCurrentCadIncidentCondition { get; }
    public bool RequiresStateLinkAuthenticatedDestination => EvaluateRequiresStateLinkAuthenticated();

    public MasterEntity? GetMasterEntity() => MasterEntity;

    /// <summary>
    /// True when any destination that the current values select needs state link authentication.
    /// </summary>
    private bool EvaluateRequiresStateLinkAuthenticated() =>
        EvaluateSearchDestinations().Any(_featureService.RequiresStateLinkAuthentication);

    public MasterEntity? MasterEntity { get; }

    public ISearch CreateSearch()
    {
        return _searchFactory.CreateUnSubmittedSearch(this);
    }

    /// <summary>
    /// Stored without taking the lock. IncidentKey returns the last value set, or null if none was
    /// set.
    /// </summary>
    public void SetIncidentKeyForSearch(ICadIncidentKey incidentKey)
    {
        _incidentKeyForSearch = incidentKey;
    }

    /// <summary>
    /// Returns null when the spec names no master entity. Otherwise it writes only the values bound
    /// as incident data into a new JSON object. It gives the entity a fresh GUID, so two calls
    /// return two entities with different ids.
    /// </summary>
    public IEntityData? GetEntityData()
    {
        lock (Lock)
        {
            if (MasterEntity != null)
            {
                var entityDataContent = new JObject();
                SaveValue(entityDataContent, BindingType.Entity);

                var id = Guid.NewGuid();
                return new EntityData(id.ToString(), MasterEntity.GetValueOrDefault(), false, entityDataContent, false);
            }

            return null;
        }
    }

    public IReadOnlyList<string> EvaluateSearchDestinations()
    {
        lock (Lock)
        {
            return _destinationConfigEvaluator.Evaluate();
        }
    }

    /// <summary>
    /// The base form is activated first so that the condition's nodes are live before the condition
    /// starts evaluating. Deactivate undoes this in the reverse order.
    /// </summary>
    public override void Activate(IFormUpdateContext context)
    {
        base.Activate(context);
        LinkToCurrentCadIncidentCondition.Activate();
    }

    public override void Deactivate(IFormUpdateContext context)
    {
        LinkToCurrentCadIncidentCondition.Deactivate();
        base.Deactivate(context);
    }

    /// <summary>
    /// Passes this form into the action as ISearchInputForm, ignoring the argument the base
    /// supplies.
    /// </summary>
    public T InspectWhileActivate<T>(Func<ISearchInputForm, T> action) => base.InspectWhileActivate(_ => action(this));

    /// <summary>
    /// These explicit interface members forward to the base form, so callers holding only the
    /// interface reach the base load and JSON conversion.
    /// </summary>
    void ISearchInputFormInternal.LoadValue(JToken root, BindingType type) => base.LoadValue(root, type);
    void ISearchInputFormInternal.LoadValue(JToken root, NodeLoadOptions nodeLoadOptions, BindingType type, bool isFromBarcode) => base.LoadValue(root, nodeLoadOptions, type, isFromBarcode);
    JToken ISearchInputForm.ConvertToJson() => base.ConvertToJson();
}
