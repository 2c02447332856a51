/*
 * Holds what dependent choice validators need to find the field a choice depends on. The
 * dependency path, the filter and the code binding are gathered into one
 * DependentChoiceConditionSpec at construction. GetParentField resolves the parent node through
 * the expression evaluator, starting from the field being validated.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public abstract class BaseDependentChoiceValidator<TField> : BaseSingleIssueValidator<TField>
  where TField : IInternalField
{
	private readonly DependentChoiceConditionSpec _dependentChoiceConditionSpec;
	private readonly IExpressionEvaluator _expressionEvaluator;
	private readonly IPredicateFactory _predicateFactory;
	protected readonly IChoiceFieldTypeSpec TypeSpec;
	
	protected BaseDependentChoiceValidator(ICultureService cultureService, 
		IPredicateFactory predicateFactory, IChoiceFieldTypeSpec typeSpec, IDependentFieldSpec fieldSpec, IExpressionEvaluator expressionEvaluator) : base(cultureService)
	{
		_predicateFactory = predicateFactory;
		TypeSpec = typeSpec;
		_expressionEvaluator = expressionEvaluator;
		// The spec is built here so that GetParentField reads the dependency path and the filter
		// from a single place.
		_dependentChoiceConditionSpec = new DependentChoiceConditionSpec
		{
			DependsOnPath = fieldSpec.DependsOn,
			FilteredBy = fieldSpec.FilteredBy,
			CodeBinding = typeSpec.CodeBinding
		};
	}

	protected ICondition? DependencyPredicate;

	protected INode? GetParentField(TField field)
	{
		// DependsOn wins. Otherwise the path is the part of the FilteredBy path before the first
		// colon, so a filter path such as 'incident/type:code' resolves 'incident/type'. A filter
		// path with no colon is used whole.
		var parentPath = _dependentChoiceConditionSpec.DependsOnPath ??
		                 _dependentChoiceConditionSpec.FilteredBy.Split(':')[0];
		return _expressionEvaluator.FindNode(field, parentPath)!;
	}
}
