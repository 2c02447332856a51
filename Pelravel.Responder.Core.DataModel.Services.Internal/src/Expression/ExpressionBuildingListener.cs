/*
 * Receives ANTLR exit events from the expression rule and passes each recognised piece to an
 * ExpressionBuilder. Exit events fire once a rule's children are done, so path components are
 * added in the order they finish, left to right along the text. Result builds a new expression
 * from the accumulated state each time it is read.
 */
using System;
using Antlr4.Runtime.Misc;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Internal.Antlr.Generated;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    public class ExpressionBuildingListener : ExpressionBaseListener, IBuildingListener<IExpression>
    {
        private readonly ExpressionBuilder _builder = new ExpressionBuilder();

        /// <summary>
        /// Each read calls Build, so a read can throw ExpressionParseException, and repeated reads
        /// return new but equal objects.
        /// </summary>
        public IExpression Result => _builder.Build();

        public override void ExitVariableExpression([NotNull] ExpressionParser.VariableExpressionContext context)
        {
            // The name is exactly the text the rule matched, as GetText joins the matched tokens.
            _builder.SetVariableName(context.GetText());
        }

        public override void ExitPathCurrent(ExpressionParser.PathCurrentContext context)
        {
            _builder.AddPathCurrent();
        }

        public override void ExitPathRoot(ExpressionParser.PathRootContext context)
        {
            _builder.AddPathRoot();
        }

        public override void ExitPathParent(ExpressionParser.PathParentContext context)
        {
            _builder.AddPathParent();
        }

        public override void ExitPathField(ExpressionParser.PathFieldContext context)
        {
            // The field name is the matched text of the field rule, used as given when children
            // are looked up by name.
            _builder.AddPathField(context.GetText());
        }

        public override void ExitChoiceComponentSuffix(ExpressionParser.ChoiceComponentSuffixContext context)
        {
            // All suffix handlers call SetSuffix, which replaces the previous suffix. If several
            // suffix rules exit, the last one wins. The value is the suffix's matched text.
            _builder.SetSuffix(PathSuffix.SuffixType.ChoiceComponent, context.GetText());
        }

        public override void ExitListComponentSuffix(ExpressionParser.ListComponentSuffixContext context)
        {
            _builder.SetSuffix(PathSuffix.SuffixType.ListComponent, context.GetText());
        }


        public override void ExitAddressComponentSuffix(ExpressionParser.AddressComponentSuffixContext context)
        {
            _builder.SetSuffix(PathSuffix.SuffixType.AddressComponent, context.GetText());
        }

        public override void ExitRangeComponentSuffix(ExpressionParser.RangeComponentSuffixContext context)
        {
            _builder.SetSuffix(PathSuffix.SuffixType.RangeComponent, context.GetText());
        }

        public override void ExitSealedComponentSuffix(ExpressionParser.SealedComponentSuffixContext context)
        {
            _builder.SetSuffix(PathSuffix.SuffixType.SealedComponent, context.GetText());
        }
    }
}
