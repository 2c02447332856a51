/*
 * Chooses the label implementation for a form's title spec. A fixed text with translations becomes
 * a localized label, a concatenation becomes a FormTitle bound to fields found in the form, and
 * any other spec yields an empty static label. For a concatenation, each distinct field path is
 * parsed and resolved against the form once, before the title is built.
 */
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;

using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Title
{
	public class FormTitleFactory : IFormTitleFactory
	{
		private readonly IExpressionFactory _expressionFactory;
		private readonly ICultureService _cultureService;
		private readonly IExpressionEvaluator _expressionEvaluator;

		public FormTitleFactory(IExpressionEvaluator expressionEvaluator, IExpressionFactory expressionFactory, ICultureService cultureService)
		{
			_expressionEvaluator = expressionEvaluator;
			_expressionFactory = expressionFactory;
			_cultureService = cultureService;
		}

		public IDynamicLabel CreateFormTitle(ITitleSpec titleSpec, INode form)
		{
			switch (titleSpec)
			{
				case TextTitleSpec textTitleSpec:
					return new LocalisedLabel(textTitleSpec.Value, textTitleSpec.ValueTranslations.ToTranslationDictionary(), _cultureService);

				case ConcatenateTitleSpec concatenateTitleSpec:
					return CreateConcatenateFormTitle(concatenateTitleSpec, form);

				default:
					// Unknown spec types and a null spec both reach this branch, so the caller
					// always receives a label object.
					return new StaticDynamicLabel(string.Empty);
			}
		}

		private IDynamicLabel CreateConcatenateFormTitle(ConcatenateTitleSpec concatenateTitleSpec, INode form)
		{
			// Distinct stops ToDictionary from throwing on duplicate keys when a path appears in
			// several components, and those components then share one field.
			IDictionary<string,IInternalField> titleFields = concatenateTitleSpec.Components
				.OfType<FieldValueTitleComponent>()
				.Select(component => component.Path)
				.Distinct()
				.ToDictionary
				(
					path => path,
					path => GetFieldForPath(path, form)
				);

			return new FormTitle(concatenateTitleSpec, titleFields, _cultureService);
		}

		private IInternalField GetFieldForPath(string path, INode form)
		{
			// An editable form parses paths with the form-title parser, and other nodes use the
			// general path parser.
			var fieldPath = form is IEditableForm
				? _expressionFactory.ParseFormTitlePath(path)
				: _expressionFactory.ParseGeneralPath(path);

			// A path that finds no node, or finds a node that is not an IInternalField, maps to
			// null, and FormTitle skips such entries.
			return _expressionEvaluator.FindNode(form, fieldPath) as IInternalField;
		}
	}
}
