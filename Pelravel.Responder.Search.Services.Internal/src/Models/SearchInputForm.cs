/*
 * Represents a search input form: an editable form bound to a search type and an optional master
 * entity. It can serialise its values to entity data, evaluate which search destinations apply and
 * create an unsubmitted search from itself. The constructor builds a destination evaluator over
 * the same spec and this form. It also works out once, from the spec, whether any configured
 * destination needs state-link authentication. Entity-data extraction and destination evaluation
 * both hold the base form's Lock while they read field values. Explicit interface members forward
 * to the base form's load and JSON conversion methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Search.Services.Internal.Factories;
using Pelravel.Responder.Search.Services.Internal.Models.Destinations;
using Pelravel.Responder.Search.Services.Models;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Search.Services.Internal.Models;

public partial class SearchInputForm : BaseEditableForm<IInternalField, IField>, ISearchInputFormInternal
{
    private readonly ISearchFactory _searchFactory;
    private readonly IFeatureService _featureService;
    private readonly SearchDestinationEvaluator _destinationConfigEvaluator;

    public SearchInputForm(SearchInputFormSpec formSpec,
        IReadOnlyCollection<IInternalField> children,
        SearchType searchType,
        ISearchFactory searchFactory,
        IFeatureService featureService,
        IExpressionEvaluator expressionEvaluator,
        IPredicateFactory predicateFactory,
        ILogger<SearchInputForm> logger) : base(formSpec, children, expressionEvaluator, logger)
    {
        _searchFactory = searchFactory;
        _featureService = featureService;
        // Passing this gives the evaluator access to this form's own state whenever Evaluate is
        // later called.
        _destinationConfigEvaluator = new SearchDestinationEvaluator(predicateFactory, formSpec, this);
        SearchType = searchType;
        MasterEntity = formSpec.MasterEntity;

        // A search input form always starts read-write; this constructor sets the mode without
        // consulting the spec.
        EffectiveMode = new FieldMode(FormMode.ReadWrite);
        // Fixed at construction from the static spec: true if any destination in any destination
        // group is flagged. For example, groups [[A],[B,C]] with only C flagged give true, and no
        // destinations at all give false.
        HasAnyStateLinkAuthenticatedDestination = formSpec.Destinations
            .SelectMany(x => x.Destinations)
            .Any(featureService.RequiresStateLinkAuthentication);
    }
    /// <summary>
    /// A form counts as ready to search exactly when the base form reports it is not blocked.
    /// </summary>
    public bool IsCompleteForSearch => !IsBlocked;
    public SearchType SearchType { get; }

    public bool HasAnyStateLinkAuthenticatedDestination { get; }
    /// <summary>
    /// Unlike HasAnyStateLinkAuthenticatedDestination, this calls
    /// EvaluateRequiresStateLinkAuthenticated again on every read.
    /// </summary>
    public bool RequiresStateLinkAuthenticatedDestination => EvaluateRequiresStateLinkAuthenticated();
    public override FormCategory FormCategory => FormCategory.SearchInput;
    public MasterEntity? MasterEntity { get; }
    public MasterEntity? GetMasterEntity() => MasterEntity;

    /// <summary>
    /// The factory receives this form itself; nothing is submitted here.
    /// </summary>
    public ISearch CreateSearch() => _searchFactory.CreateUnSubmittedSearch(this);

    /// <summary>
    /// Serialises the TI-bound values into a fresh JObject under the lock and wraps them with the
    /// master entity and a newly generated GUID string as id. It returns null when the spec has no
    /// master entity. Each call yields a different id, even when the values are unchanged.
    /// </summary>
    public IEntityData GetEntityData()
    {
        lock (Lock)
        {
            if (MasterEntity != null)
            {
                var jToken = new JObject();
                SaveValue(jToken, BindingType.TI);
                var entityData = Guid.NewGuid();
                return new EntityData(entityData.ToString(), MasterEntity.Value, false, jToken);
            }

            return null;
        }
    }

    public IReadOnlyList<string> EvaluateSearchDestinations()
    {
        // Evaluation runs under the same Lock as GetEntityData, so it is serialised against every
        // other holder of that lock.
        lock (Lock)
        {
            return _destinationConfigEvaluator.Evaluate();
        }
    }

    /// <summary>
    /// The base method's callback receives the base form type. This adapter ignores that argument,
    /// passes this form as ISearchInputForm, and returns the action's result through the base call.
    /// </summary>
    public T InspectWhileActivate<T>(Func<ISearchInputForm, T> action) 
        => base.InspectWhileActivate(_ => action.Invoke(this));

    /// <summary>
    /// These explicit implementations expose the base load overloads only through
    /// ISearchInputFormInternal, not as public members of the class.
    /// </summary>
    void ISearchInputFormInternal.LoadValue(JToken root, BindingType type)
    {
        LoadValue(root, type);
    }

    void ISearchInputFormInternal.LoadValue(JToken root, NodeLoadOptions nodeLoadOptions, BindingType type,
        bool isFromBarcode)
    {
        LoadValue(root, nodeLoadOptions, type, isFromBarcode);
    }

    JToken ISearchInputForm.ConvertToJson() => ConvertToJson();
}
