/*
 * Turns configured condition specs into runtime ICondition objects bound to a node in a form tree.
 * CreatePredicate is the single entry point: it switches on the concrete spec type and hands each
 * case to a private builder. The builders for And, Or and Not call CreatePredicate again for their
 * children. Builders that need data find it by resolving spec paths from the source node, either
 * through the expression evaluator (nodes and fields) or the value source factory (typed
 * expression and literal sources). The list, referenced-item and comparison builders keep hold of
 * this factory or a nested spec rather than building everything up front.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate.Comparison;
using Pelravel.Responder.Infrastructure.Util.Date;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    /// <summary>
    /// Holds no state of its own beyond the injected services, so one instance can build predicates
    /// for any number of nodes.
    /// </summary>
    public class PredicateFactory : IPredicateFactory
    {
        /// <summary>
        /// Resolves spec paths to form nodes for the referenced-item builders and for FindField.
        /// </summary>
        private readonly IExpressionEvaluator _expressionEvaluator;
        /// <summary>
        /// Builds typed value sources from a path relative to the source node, or from a literal
        /// spec value plus a DataType.
        /// </summary>
        private readonly IValueSourceFactory _valueSourceFactory;
        /// <summary>
        /// Passed to the search-destination and CAD-link permission conditions.
        /// </summary>
        private readonly IFeatureService _featureService;
        /// <summary>
        /// Used only by HasCurrentCadIncidentCondition.
        /// </summary>
        private readonly ICadAvailabilityService _cadAvailabilityService;
        /// <summary>
        /// Used only by LinkQueriesToCadIncidentsPermissionCondition.
        /// </summary>
        private readonly IPermissionService _permissionService;

        public PredicateFactory(IExpressionEvaluator expressionEvaluator, IValueSourceFactory valueSourceFactory, IFeatureService featureService,
            ICadAvailabilityService cadAvailabilityService, IPermissionService permissionService)
        {
            _expressionEvaluator = expressionEvaluator;
            _valueSourceFactory = valueSourceFactory;
            _featureService = featureService;
            _cadAvailabilityService = cadAvailabilityService;
            _permissionService = permissionService;
        }

        /// <summary>
        /// Every builder resolves its paths relative to sourceNode, so the same spec gives
        /// different conditions on different nodes. True and False specs share the Default
        /// instances and never touch the node. Spec types with no arm throw
        /// InvalidOperationException naming the runtime type.
        /// </summary>
        public ICondition CreatePredicate(IConditionSpec conditionSpec, INode sourceNode)
        {
            return conditionSpec switch
            {
                AndConditionSpec andConditionSpec => CreateAndPredicate(andConditionSpec, sourceNode),
                OrConditionSpec orConditionSpec => CreateOrPredicate(orConditionSpec, sourceNode),
                NotConditionSpec notConditionSpec => CreateNotPredicate(notConditionSpec, sourceNode),
                ComparisonConditionSpec comparisonConditionSpec => CreateComparisonPredicate(comparisonConditionSpec, sourceNode),
                PopulatedConditionSpec populatedConditionSpec => CreatePopulatedPredicate(populatedConditionSpec, sourceNode),
                EmptyConditionSpec emptyConditionSpec => CreateEmptyPredicate(emptyConditionSpec, sourceNode),
                ListChildrenConditionSpec listConditionSpec => CreateListChildrenPredicate(listConditionSpec, sourceNode),
                MultiselectChoiceComparisonSpec multiselectChoiceComparisonSpec => CreateMultiselectChoiceComparisonPredicate(multiselectChoiceComparisonSpec, sourceNode),
                DependentChoiceConditionSpec dependentChoiceSpec => CreateDependentChoicePredicate(dependentChoiceSpec, sourceNode),
                TextFormatConditionSpec spec => CreateTextFormatPredicate(spec, sourceNode),
                ReferencedListItemConditionSpec refListItemSpec => CreateReferencedListItemConditionSpec(refListItemSpec, sourceNode),
                ReferencedListItemsConditionSpec refListItemsSpec => CreateReferencedListItemsConditionSpec(refListItemsSpec, sourceNode),
                InConditionSpec inConditionSpec => CreateInConditionPredicate(inConditionSpec, sourceNode),
                SearchDestinationPermittedConditionSpec searchDestinationPermittedConditionSpec => CreateSearchDestinationPermittedConditionPredicate(searchDestinationPermittedConditionSpec, sourceNode),
                FromBarcodeConditionSpec => CreateFromBarcodeConditionPredicate(sourceNode),
                HasCurrentCadIncidentConditionSpec => new HasCurrentCadIncidentCondition(sourceNode, _cadAvailabilityService),
                LinkQueriesToCadIncidentsPermissionConditionSpec spec => new LinkQueriesToCadIncidentsPermissionCondition(sourceNode, spec.Permission, _featureService, _permissionService),
                TrueConditionSpec => TrueCondition.Default,
                FalseConditionSpec => FalseCondition.Default,
                _ => throw new InvalidOperationException($"Unable to create predicate for condition type={conditionSpec.GetType()}"),
            };
        }

        /// <summary>
        /// The `as` cast gives null when the path does not resolve to a multiselect list-item
        /// choice field, and that null is passed on unchanged. The condition gets this factory and
        /// the nested ConditionSpec together with Match, Min and Max, not a predicate built here.
        /// </summary>
        private ICondition CreateReferencedListItemsConditionSpec(ReferencedListItemsConditionSpec refListItemsSpec, INode sourceNode)
        {
            var choiceField = _expressionEvaluator.FindNode(sourceNode, refListItemsSpec.ListItemChoicePath) as IInternalMultiselectListItemChoiceField;
            return new ReferencedListItemsCondition(this, refListItemsSpec.ConditionSpec, choiceField, refListItemsSpec.Match, refListItemsSpec.Min, refListItemsSpec.Max);
        }

        /// <summary>
        /// Single-item form of the builder above. A path that is not an
        /// IInternalListItemChoiceField yields a null choice field, which the condition receives as
        /// is.
        /// </summary>
        private ICondition CreateReferencedListItemConditionSpec(ReferencedListItemConditionSpec refListItemSpec, INode sourceNode)
        {
            var choiceField = _expressionEvaluator.FindNode(sourceNode, refListItemSpec.ListItemChoicePath) as IInternalListItemChoiceField;
            return new ReferencedListItemCondition(this, refListItemSpec.ConditionSpec, choiceField);
        }

        /// <summary>
        /// The first operand must be a multiselect choice field. If the path resolves to anything
        /// else, the `as` cast passes null. The second operand is always a string: Path2 wins when
        /// set, otherwise Value becomes a String literal.
        /// </summary>
        private ICondition CreateMultiselectChoiceComparisonPredicate(MultiselectChoiceComparisonSpec multiselectChoiceComparisonSpec, INode sourceNode)
        {
            var oper = multiselectChoiceComparisonSpec.Operator;
            var source1 = _valueSourceFactory.CreateExpressionValueSource(sourceNode, multiselectChoiceComparisonSpec.Path) as IInternalMultiselectChoiceField;
            var codeTableBinding = multiselectChoiceComparisonSpec.CodeBinding;
            IValueSource<string> source2 = multiselectChoiceComparisonSpec.Path2 != null
                                               ? _valueSourceFactory.CreateExpressionValueSource<string>(sourceNode, multiselectChoiceComparisonSpec.Path2)
                                               : _valueSourceFactory.CreateLiteralValueSource<string>(DataType.String, multiselectChoiceComparisonSpec.Value);

            return new MultiselectChoiceComparisonCondition(source1, source2, codeTableBinding, oper);
        }

        private ICondition CreateAndPredicate(AndConditionSpec andConditionSpec, INode sourceNode)
        {
            // Select is deferred, so the child CreatePredicate calls run only when AndCondition
            // enumerates the sequence, not here. An unsupported child spec throws at that point.
            return new AndCondition(andConditionSpec.Conditions.Select(c => CreatePredicate(c, sourceNode)));
        }

        private ICondition CreateOrPredicate(OrConditionSpec orConditionSpec, INode sourceNode)
        {
            // Same deferred Select as the And case: OrCondition receives an unevaluated sequence
            // of child predicates.
            return new OrCondition(orConditionSpec.Conditions.Select(c => CreatePredicate(c, sourceNode)));
        }

        private ICondition CreateNotPredicate(NotConditionSpec notConditionSpec, INode sourceNode)
        {
            // Unlike And and Or, the single child predicate is built right away.
            return new NotCondition(CreatePredicate(notConditionSpec.ConditionSpec, sourceNode));
        }

        /// <summary>
        /// The first operand's runtime value-source type decides how the comparison is done.
        /// Strings use ordinary IComparable ordering. The nullable value types compare through the
        /// nullable variant. Codes allow only equality-style operators. Any other type makes the
        /// method return null.
        /// </summary>
        private ICondition CreateComparisonPredicate(ComparisonConditionSpec comparisonConditionSpec, INode sourceNode)
        {
            var op = comparisonConditionSpec.Operator;
            var untypedSource1 = _valueSourceFactory.CreateExpressionValueSource(sourceNode, comparisonConditionSpec.Path);

            // The second operand comes from Path2 when it is set. Otherwise it is built from the
            // literal Value, using the first operand's DataType so the literal is read as the same
            // kind of value. The `!` asserts the literal factory result is non-null.
            ICondition ValueSource2<T>(IValueSource<T> source1)
                where T : IComparable<T>
            {
                IValueSource<T> source2 = comparisonConditionSpec.Path2 != null
                                              ? _valueSourceFactory.CreateExpressionValueSource<T>(sourceNode, comparisonConditionSpec.Path2)
                                              : _valueSourceFactory.CreateLiteralValueSource<T>(untypedSource1.DataType, comparisonConditionSpec.Value)!;

                return new ComparableComparisonCondition<T>(source1, source2, op);
            }

            // Matches first operands of type IValueSource<T?>. For example, an int? field compared
            // to Value "18" with no Path2 gives a literal int? source and a
            // NullableComparableComparisonCondition<int>.
            ICondition NullableValueSource2<T>(IValueSource<T?> source1)
                where T : struct, IComparable<T>
            {
                IValueSource<T?> source2 = comparisonConditionSpec.Path2 != null
                                               ? _valueSourceFactory.CreateExpressionValueSource<T?>(sourceNode, comparisonConditionSpec.Path2)
                                               : _valueSourceFactory.CreateLiteralValueSource<T?>(untypedSource1.DataType, comparisonConditionSpec.Value)!;

                return new NullableComparableComparisonCondition<T>(source1, source2, op);
            }

            // Used for types without a usable ordering (here, Code), so only equality-style
            // operators can be applied.
            ICondition EqualitySource2<T>(IValueSource<T> source1)
            {
                IValueSource<T> source2 = comparisonConditionSpec.Path2 != null
                                              ? _valueSourceFactory.CreateExpressionValueSource<T>(sourceNode, comparisonConditionSpec.Path2)
                                              : _valueSourceFactory.CreateLiteralValueSource<T>(untypedSource1.DataType, comparisonConditionSpec.Value)!;

                return new EqualityOnlyComparisonCondition<T>(source1, source2, op);
            }

            // Each arm picks the local builder whose constraint fits the element type. Strings
            // take the non-nullable path even though they are reference types. bool?, DateOnly?,
            // TimeOnly?, YearMonth?, DateTimeOffset?, double? and int? all take the nullable path.
            ICondition? retval = untypedSource1 switch
            {
                IValueSource<string> source1 => ValueSource2(source1),
                IValueSource<bool?> source1 => NullableValueSource2(source1),
                IValueSource<Configuration.Models.Shared.CodeTable.Code> source1 => EqualitySource2(source1),
                IValueSource<DateOnly?> source1 => NullableValueSource2(source1),
                IValueSource<TimeOnly?> source1 => NullableValueSource2(source1),
                IValueSource<YearMonth?> source1 => NullableValueSource2(source1),
                IValueSource<DateTimeOffset?> source1 => NullableValueSource2(source1),
                IValueSource<double?> source1 => NullableValueSource2(source1),
                IValueSource<int?> source1 => NullableValueSource2(source1),
                _ => null
            };

            return retval;
        }

        /// <summary>
        /// FindField gives null for a missing path or a non-field node, and EmptyCondition receives
        /// that null directly.
        /// </summary>
        private ICondition CreateEmptyPredicate(EmptyConditionSpec emptyConditionSpec, INode sourceNode)
        {
            return new EmptyCondition(FindField(sourceNode, emptyConditionSpec.Path));
        }

        /// <summary>
        /// Same field lookup as the Empty case, including passing null through.
        /// </summary>
        private ICondition CreatePopulatedPredicate(PopulatedConditionSpec populatedConditionSpec, INode sourceNode)
        {
            return new PopulatedCondition(FindField(sourceNode, populatedConditionSpec.Path));
        }

        private ICondition CreateListChildrenPredicate(ListChildrenConditionSpec listConditionSpec, INode sourceNode)
        {
            // A null or empty ListPath makes FindField return null. That fails this pattern, so it
            // ends in the exception below, just like a path to a non-list node.
            if (FindField(sourceNode, listConditionSpec.ListPath) is IInternalListField listField)
            {
                // The factory and the nested ConditionSpec are handed over so the condition can
                // evaluate them per list child, bounded by Match, Min and Max.
                return new ListChildrenCondition(this, listConditionSpec.ConditionSpec, listField, listConditionSpec.Match, listConditionSpec.Min, listConditionSpec.Max);
            }

            throw new InvalidOperationException("Expected to find list field from sourceField=" + sourceNode.Name + " and path=$" + listConditionSpec.ListPath);
        }

        /// <summary>
        /// sourceNode itself is the dependent choice question: a single choice (Code source) or,
        /// failing that, a multiselect (Code collection source). If the node is neither, the direct
        /// cast throws InvalidCastException.
        /// </summary>
        private ICondition CreateDependentChoicePredicate(DependentChoiceConditionSpec dependentChoiceSpec, INode sourceNode)
        {
            IValueSource<Configuration.Models.Shared.CodeTable.Code>? dependentQuestion;

            // DependsOnPath takes precedence. When it is set, FilteredBy and the code binding
            // filter are ignored.
            if (dependentChoiceSpec.DependsOnPath != null)
            {
                dependentQuestion = _valueSourceFactory.CreateExpressionValueSource<Configuration.Models.Shared.CodeTable.Code>(sourceNode, dependentChoiceSpec.DependsOnPath);
                if (sourceNode is IValueSource<Configuration.Models.Shared.CodeTable.Code> singleChoiceValueSource)
                {
                    return new SingleDependentChildCondition(singleChoiceValueSource, dependentQuestion);
                }
                else
                {
                    return new MultiselectDependentChildCondition((IValueSource<ICollection<Configuration.Models.Shared.CodeTable.Code>>)sourceNode, dependentQuestion);
                }
            }

            // Without DependsOnPath, the parent value is read as a string from FilteredBy, and the
            // code binding's Filter, which may be null, is passed along with it.
            var filteredBySource = _valueSourceFactory.CreateExpressionValueSource<string>(sourceNode, dependentChoiceSpec.FilteredBy);
            string? filter = dependentChoiceSpec.CodeBinding.Filter;

            if (sourceNode is IValueSource<Configuration.Models.Shared.CodeTable.Code> singleChoiceValueSourceFilter)
            {
                return new SingleDependentChildCondition(singleChoiceValueSourceFilter, filteredBySource, filter);
            }
            else
            {
                return new MultiselectDependentChildCondition((IValueSource<ICollection<Configuration.Models.Shared.CodeTable.Code>>)sourceNode, filteredBySource, filter);
            }
        }

        private ICondition CreateTextFormatPredicate(TextFormatConditionSpec spec, INode sourceNode)
        {
            // The path is always read as a string source, whatever the underlying field type.
            var source = _valueSourceFactory.CreateExpressionValueSource<string>(sourceNode, spec.Path);
            return new TextFormatCondition(source, spec.Format);
        }

        /// <summary>
        /// Each entry in Values becomes a literal source parsed with the tested value's DataType.
        /// For example, a string path with Values "A" and "B" gives two string literal sources.
        /// Unlike the comparison builder, every supported type uses the same InCondition&lt;T&gt;.
        /// </summary>
        private ICondition CreateInConditionPredicate(InConditionSpec inConditionSpec, INode sourceNode)
        {
            var untypedSource = _valueSourceFactory.CreateExpressionValueSource(sourceNode, inConditionSpec.Path);

            ICondition SetupPredicateCondition<T>(IValueSource<T> source)
            {
                // ToList creates all literal sources once, here, rather than on every enumeration
                // by the condition.
                var otherSources = inConditionSpec.Values.Select(x => _valueSourceFactory.CreateLiteralValueSource<T>(untypedSource.DataType, x)).ToList();
                return new InCondition<T>(source, otherSources);
            }

            // Supports the same types as the comparison builder. Any other value-source type
            // returns null.
            ICondition? retval = untypedSource switch
            {
                IValueSource<string> source => SetupPredicateCondition(source),
                IValueSource<bool?> source => SetupPredicateCondition(source),
                IValueSource<Configuration.Models.Shared.CodeTable.Code> source => SetupPredicateCondition(source),
                IValueSource<DateOnly?> source => SetupPredicateCondition(source),
                IValueSource<TimeOnly?> source => SetupPredicateCondition(source),
                IValueSource<YearMonth?> source => SetupPredicateCondition(source),
                IValueSource<DateTimeOffset?> source => SetupPredicateCondition(source),
                IValueSource<double?> source => SetupPredicateCondition(source),
                IValueSource<int?> source => SetupPredicateCondition(source),
                _ => null
            };

            return retval;
        }

        private ICondition CreateSearchDestinationPermittedConditionPredicate(SearchDestinationPermittedConditionSpec searchDestinationPermittedConditionSpec, INode sourceNode)
        {
            // Only the source node, the spec's Destination and the feature service are passed on.
            return new SearchDestinationPermittedCondition(sourceNode, searchDestinationPermittedConditionSpec.Destination, _featureService);
        }

        private ICondition CreateFromBarcodeConditionPredicate(INode sourceNode)
        {
            // Looks at the root of the node's tree, not the node itself. If the root is not an
            // IEditableForm, the condition receives null.
            return new FromBarcodeCondition(sourceNode.RootNode as IEditableForm);
        }

        /// <summary>
        /// Returns null for a null or empty path, and for a path whose node does not implement
        /// IInternalField. The evaluator is not called at all for an empty path.
        /// </summary>
        private IInternalField? FindField(INode sourceNode, string? path)
        {
            return string.IsNullOrEmpty(path) ? null : _expressionEvaluator.FindNode(sourceNode, path) as IInternalField;
        }
    }
}
