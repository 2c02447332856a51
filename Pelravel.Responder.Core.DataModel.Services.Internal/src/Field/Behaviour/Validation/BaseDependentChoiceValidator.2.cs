/*
 * Base for validators of choice fields whose options depend on another field. The constructor
 * copies the dependency path, the filter and the type's code binding into a
 * DependentChoiceConditionSpec. GetParentField uses that spec to locate the field this one depends
 * on through the expression evaluator. Subclasses receive the type spec and a DependencyPredicate
 * member to work with.
 */
#nullable enable

using System;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Predicate;
using Pelravel.Responder.Infrastructure.System.Culture;


namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation
{
    public abstract class BaseDependentChoiceValidator<TField> : BaseSingleIssueValidator<TField> where TField : IInternalField
    {
        private readonly DependentChoiceConditionSpec _dependentChoiceConditionSpec;
        private readonly IExpressionEvaluator _expressionEvaluator;
        private readonly IPredicateFactory _predicateFactory;
        protected readonly IChoiceFieldTypeSpec TypeSpec;
        protected ICondition DependencyPredicate;

        protected BaseDependentChoiceValidator(ICultureService cultureService, IPredicateFactory predicateFactory, IChoiceFieldTypeSpec typeSpec, IDependentFieldSpec fieldSpec, IExpressionEvaluator expressionEvaluator) : base(cultureService)
        {
            _predicateFactory = predicateFactory;
            TypeSpec = typeSpec;
            _expressionEvaluator = expressionEvaluator;
            // Built once per validator, so the dependency settings stay fixed for its lifetime.
            _dependentChoiceConditionSpec = new DependentChoiceConditionSpec
            {
                DependsOnPath = fieldSpec.DependsOn,
                FilteredBy = fieldSpec.FilteredBy,
                CodeBinding = typeSpec.CodeBinding
            };
        }

        protected INode? GetParentField(TField field)
        {
            // DependsOn wins when set. Otherwise the part of FilteredBy before the first colon is
            // used: "region:code" gives "region", and a FilteredBy with no colon is used whole.
            var parentFieldId = _dependentChoiceConditionSpec.DependsOnPath ??
                _dependentChoiceConditionSpec.FilteredBy.Split(':').First();

            return _expressionEvaluator.FindNode(field, parentFieldId);
        }
    }
}
