/*
 * Creates search input forms from the configured specs in four ways: blank with defaults, filled
 * from a submitted query, filled from entity data such as a scan, or copied from another form.
 * Every path goes through CreateSearchInputFormInternal, which finds the form spec by name, builds
 * its fields, looks up the search type and attaches a timeline title. The public methods differ
 * only in which values they load afterwards and with which binding type. A missing spec is logged
 * and surfaces as an ArgumentException.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Core.Login.ViewModels;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Search.Factories;

/// <inheritdoc cref="BaseFormFactory" />
/// <inheritdoc cref="ISearchFormFactoryInternal" />
/// <inheritdoc cref="ISearchFormFactory" />
public class SearchFormFactory : BaseEditableFormFactory, ISearchFormFactoryInternal
{
    private readonly ISearchFactory _searchFactory;
    private readonly IExpressionEvaluator _expressionEvaluator;
    private readonly IPredicateFactory _predicateFactory;
    private readonly ILoggerFactory _loggerFactory;
    private readonly IFeatureService? _featureService;

    public SearchFormFactory(ILogger<SearchFormFactory> logger,
        ISpecService specService,
        ISectionFactory sectionFactory,
        IFieldFactory fieldFactory,
        IJsonPathUtils pathUtils,
        IFormTitleFactory formTitleFactory,
        ISearchFactory searchFactory,
        IExpressionEvaluator expressionEvaluator,
        IPredicateFactory predicateFactory,
        ILoggerFactory loggerFactory,
        IFeatureService featureService)
        : base(logger, specService, sectionFactory, fieldFactory, pathUtils, formTitleFactory)
    {
        _searchFactory = searchFactory;
        _expressionEvaluator = expressionEvaluator;
        _predicateFactory = predicateFactory;
        _loggerFactory = loggerFactory;
        _featureService = featureService;
    }

    /// <inheritdoc />
    public ISearchInputForm? CreateSearchInputFormFromQuery(QueryV2 searchQuery)
    {
        var inputFormName = searchQuery.Content.Header.SearchInputForm;
        // A query without an input form name has no form to rebuild, so callers get null instead
        // of an exception.
        if (inputFormName is null)
        {
            // Free text
            return null;
        }

        // Unlike the other entry points, no defaults are loaded first. Field values come only from
        // the serialised query content, read with UI binding.
        var query = JToken.FromObject(searchQuery.Content);
        var searchInputForm = CreateSearchInputFormInternal(inputFormName);
        searchInputForm.LoadValue(query, BindingType.Data);

        return searchInputForm;
    }

    /// <inheritdoc />
    public ISearchInputForm CreateSearchInputForm(string inputFormName)
    {
        var searchInputForm = CreateSearchInputFormInternal(inputFormName);
        // A freshly created blank form gets only its default values.
        searchInputForm.LoadDefaultValue();
        
        return searchInputForm;
    }

    private SearchInputForm CreateSearchInputFormInternal(string inputFormName)
    {
        try
        {
            // TryGetSearchSpec is inherited from the base factory, and a false result leads to the
            // ArgumentException below.
            if (TryGetSearchSpec(inputFormName, out var searchInputFormSpec))
            {
                var fields = GetFields(searchInputFormSpec);

                var searchType = SpecService.AvailableSpec.GetSearchTypeFromFormName(inputFormName);
                var searchInputForm = new SearchInputForm(searchInputFormSpec, fields, searchType,
                    _searchFactory, _featureService, _expressionEvaluator, _predicateFactory, _loggerFactory.CreateLogger<SearchInputForm>());

                // The title is created from the spec's timeline title with the new form passed in,
                // so it can only be built once the form exists.
                var formTitle = CreateFormTitle(searchInputFormSpec.Titles.Timeline, searchInputForm);
                searchInputForm.TimelineFormTitle = formTitle;

                return searchInputForm;
            }

            throw new ArgumentException($"No spec found for search input formName={inputFormName}");
        }
        catch (Exception e)
        {
            // Every failure, including the missing-spec case above, is logged with the form name
            // and rethrown unchanged.
            Logger.LogError(e, $"Failed to create search input form for formName={inputFormName}");
            throw;
        }
    }

    /// <inheritdoc />
    public ISearchInputForm CreateSearchInputFormAndPopulate(string inputFormName, IEntityData entityData)
    {
        var inputForm = CreateSearchInputFormInternal(inputFormName);
        // Defaults are loaded before the entity data. The entity data is then loaded with
        // EntityLoadAlwaysOverwrite and Entity binding, together with whether it came from a
        // barcode.
        inputForm.LoadDefaultValue();
        
        // this assumes the data in the entityData is the fields directly, since I don't know which fields are the
        // actual locator fields. if that turns out to be a problem, we can change the data sent to be more structured
        // centered around the input form such as
        // { "field": [ ... ] }
        if (entityData != null)
        {
            inputForm.LoadValue(entityData.Data, NodeLoadOptions.EntityLoadAlwaysOverwrite, BindingType.Entity, entityData.IsFromBarcode);
        }

        return inputForm;
    }

    /// <inheritdoc />
    public ISearchInputForm DuplicateSearchInputForm(ISearchInputForm form)
    {
        // A duplicate is a new form built from the same spec name and then filled from the source
        // form's JSON with UI binding; no defaults are loaded first.
        var duplicate = CreateSearchInputFormInternal(form.Name);
        duplicate.LoadValue(form.ConvertToJson(), BindingType.Data);
        return duplicate;
    }

    /// <summary>
    /// Fields are created in spec order, one per field spec.
    /// </summary>
    private List<IInternalField> GetFields(SearchInputFormSpec formSpec) =>
        formSpec.Fields
            .Select(field => FieldFactory.CreateField(field))
            .ToList();
}
