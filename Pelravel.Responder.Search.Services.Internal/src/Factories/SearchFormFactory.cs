/*
 * Builds search input forms from their configured spec and fills them from a stored search query,
 * workflow entity data or another form. Every public entry point goes through
 * CreateSearchInputFormInternal, which looks up the spec by name, creates one field per spec
 * field, constructs the form, attaches its timeline title and loads default values. The public
 * methods then load their own data into that form, so any form they return had its defaults loaded
 * before the caller's data.
 */
using Microsoft.Extensions.Logging;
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
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Search.Services.Internal.Models;
using Pelravel.Responder.Search.Services.Factories;
using Pelravel.Responder.Search.Services.Models;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Search.Services.Internal.Factories;

public class SearchFormFactory(
	ILogger<SearchFormFactory> logger,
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
	: BaseEditableFormFactory(logger, specService, sectionFactory, fieldFactory, pathUtils: pathUtils, formTitleFactory: formTitleFactory), ISearchFormFactoryInternal
{
	/// <summary>
	/// Held only to be passed into each SearchInputForm this factory constructs.
	/// </summary>
	private readonly ISearchFactory _searchFactory = searchFactory;
	private readonly IExpressionEvaluator _expressionEvaluator = expressionEvaluator;
	private readonly IPredicateFactory _predicateFactory = predicateFactory;
	private readonly ILoggerFactory _loggerFactory = loggerFactory;
	private readonly IFeatureService _featureService = featureService;

	public ISearchInputForm? CreateSearchInputFormFromQuery(QueryV2 searchQuery)
	{
		// A query whose header names no input form yields null rather than a form, so callers must
		// handle that case.
		var inputFormName = searchQuery.Content.Header.SearchInputForm;
		if (inputFormName is null) return null;

		// Only the query Content is serialized, and it is bound with the SearchQuery binding, the
		// same binding DuplicateSearchInputForm uses to reload a form's own JSON.
		var queryAsJson = JToken.FromObject(searchQuery.Content);
		var form = CreateSearchInputFormInternal(inputFormName);
		form.LoadValue(queryAsJson, BindingType.SearchQuery);
		return form;
	}

	public ISearchInputForm CreateSearchInputForm(string inputFormName)
	{
		return CreateSearchInputFormInternal(inputFormName);
	}

	/// <summary>
	/// Any failure, including a missing spec, is logged with the form name and rethrown unchanged,
	/// so callers still see the original exception.
	/// </summary>
	private ISearchInputFormInternal CreateSearchInputFormInternal(string inputFormName)
	{
		try
		{
			if (TryGetSearchSpec(inputFormName, out SearchInputFormSpec? formSpec))
			{
				var fields = GetFields(formSpec);
				var returnForm = new SearchInputForm(
					formSpec,
					fields,
					SpecService.AvailableSpec.GetSearchTypeFromFormName(inputFormName),
					_searchFactory,
					_featureService,
					_expressionEvaluator,
					_predicateFactory,
					_loggerFactory.CreateLogger<SearchInputForm>());

				// The title is created after the form exists because CreateFormTitle is given the
				// form itself.
				IDynamicLabel? timelineFormTitle = CreateFormTitle(formSpec.Titles.Timeline, returnForm);
				returnForm.TimelineFormTitle = timelineFormTitle;
				returnForm.LoadDefaultValue();
				return returnForm;
			}

			// Reached only when no spec matches the name; the catch below logs and rethrows it
			// like any other error.
			throw new ArgumentException($"No spec found for search input formName={inputFormName}");
		}
		catch (Exception e)
		{
			Logger.LogError(e, "Failed to create search input form for formName={inputFormName}", inputFormName);
			throw;
		}
	}

	public ISearchInputForm CreateSearchInputFormAndPopulate(string inputFormName, IEntityData? entityData)
	{
		var populatedForm = CreateSearchInputFormInternal(inputFormName);

		if (entityData is not null)
		{
			// Null entity data leaves the form with defaults only; otherwise the data is loaded
			// with ReplaceData through the Workflow binding, passing whether it came from a
			// barcode.
			populatedForm.LoadValue(entityData.Data, NodeLoadOptions.ReplaceData, BindingType.Workflow, entityData.IsFromBarcode);
		}

		return populatedForm;
	}

	public ISearchInputForm DuplicateSearchInputForm(ISearchInputForm form)
	{
		var duplicatedForm = CreateSearchInputFormInternal(form.Name);
		// The copy is rebuilt from the spec by name and then given the source form's JSON, rather
		// than reusing the source's field objects.
		duplicatedForm.LoadValue(form.ConvertToJson(), BindingType.SearchQuery);
		return duplicatedForm;
	}

	private List<IInternalField> GetFields(SearchInputFormSpec formSpec)
	{
		// Creates one field per spec entry, keeping the spec's order.
		return formSpec.Fields.Select(Field =>
				{
					return FieldFactory.CreateField(Field);
				})
				.ToList();
	}
}
