using System;
using Antlr4.Runtime.Misc;
using DFA = Antlr4.Runtime.Dfa.DFA;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Antlr.Generated {
using IToken = Antlr4.Runtime.IToken;





[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.13.1")]
[System.Diagnostics.DebuggerNonUserCode]
[System.CLSCompliant(false)]
public class ExpressionBaseListener : IExpressionListener {
	public virtual void EnterExpressionTerminated([NotNull] ExpressionParser.ExpressionTerminatedContext context) { }
	public virtual void ExitExpressionTerminated([NotNull] ExpressionParser.ExpressionTerminatedContext context) { }
	public virtual void EnterDependsOnPathTerminated([NotNull] ExpressionParser.DependsOnPathTerminatedContext context) { }
	public virtual void ExitDependsOnPathTerminated([NotNull] ExpressionParser.DependsOnPathTerminatedContext context) { }
	public virtual void EnterAnyPathTerminated([NotNull] ExpressionParser.AnyPathTerminatedContext context) { }
	public virtual void ExitAnyPathTerminated([NotNull] ExpressionParser.AnyPathTerminatedContext context) { }
	public virtual void EnterTitlePathTerminated([NotNull] ExpressionParser.TitlePathTerminatedContext context) { }
	public virtual void ExitTitlePathTerminated([NotNull] ExpressionParser.TitlePathTerminatedContext context) { }
	public virtual void EnterExpression([NotNull] ExpressionParser.ExpressionContext context) { }
	public virtual void ExitExpression([NotNull] ExpressionParser.ExpressionContext context) { }
	public virtual void EnterVariableExpression([NotNull] ExpressionParser.VariableExpressionContext context) { }
	public virtual void ExitVariableExpression([NotNull] ExpressionParser.VariableExpressionContext context) { }
	public virtual void EnterPathExpression([NotNull] ExpressionParser.PathExpressionContext context) { }
	public virtual void ExitPathExpression([NotNull] ExpressionParser.PathExpressionContext context) { }
	public virtual void EnterTitlePath([NotNull] ExpressionParser.TitlePathContext context) { }
	public virtual void ExitTitlePath([NotNull] ExpressionParser.TitlePathContext context) { }
	public virtual void EnterDependsOnPath([NotNull] ExpressionParser.DependsOnPathContext context) { }
	public virtual void ExitDependsOnPath([NotNull] ExpressionParser.DependsOnPathContext context) { }
	public virtual void EnterAnyPath([NotNull] ExpressionParser.AnyPathContext context) { }
	public virtual void ExitAnyPath([NotNull] ExpressionParser.AnyPathContext context) { }
	public virtual void EnterAbsolutePath([NotNull] ExpressionParser.AbsolutePathContext context) { }
	public virtual void ExitAbsolutePath([NotNull] ExpressionParser.AbsolutePathContext context) { }
	public virtual void EnterRelativePath([NotNull] ExpressionParser.RelativePathContext context) { }
	public virtual void ExitRelativePath([NotNull] ExpressionParser.RelativePathContext context) { }
	public virtual void EnterAscendingRelativePath([NotNull] ExpressionParser.AscendingRelativePathContext context) { }
	public virtual void ExitAscendingRelativePath([NotNull] ExpressionParser.AscendingRelativePathContext context) { }
	public virtual void EnterDescendingPath([NotNull] ExpressionParser.DescendingPathContext context) { }
	public virtual void ExitDescendingPath([NotNull] ExpressionParser.DescendingPathContext context) { }
	public virtual void EnterCurrentPath([NotNull] ExpressionParser.CurrentPathContext context) { }
	public virtual void ExitCurrentPath([NotNull] ExpressionParser.CurrentPathContext context) { }
	public virtual void EnterPathCurrent([NotNull] ExpressionParser.PathCurrentContext context) { }
	public virtual void ExitPathCurrent([NotNull] ExpressionParser.PathCurrentContext context) { }
	public virtual void EnterPathRoot([NotNull] ExpressionParser.PathRootContext context) { }
	public virtual void ExitPathRoot([NotNull] ExpressionParser.PathRootContext context) { }
	public virtual void EnterPathParent([NotNull] ExpressionParser.PathParentContext context) { }
	public virtual void ExitPathParent([NotNull] ExpressionParser.PathParentContext context) { }
	public virtual void EnterPathField([NotNull] ExpressionParser.PathFieldContext context) { }
	public virtual void ExitPathField([NotNull] ExpressionParser.PathFieldContext context) { }
	public virtual void EnterPathSuffix([NotNull] ExpressionParser.PathSuffixContext context) { }
	public virtual void ExitPathSuffix([NotNull] ExpressionParser.PathSuffixContext context) { }
	public virtual void EnterComponentSuffix([NotNull] ExpressionParser.ComponentSuffixContext context) { }
	public virtual void ExitComponentSuffix([NotNull] ExpressionParser.ComponentSuffixContext context) { }
	public virtual void EnterRangeComponentSuffix([NotNull] ExpressionParser.RangeComponentSuffixContext context) { }
	public virtual void ExitRangeComponentSuffix([NotNull] ExpressionParser.RangeComponentSuffixContext context) { }
	public virtual void EnterAddressComponentSuffix([NotNull] ExpressionParser.AddressComponentSuffixContext context) { }
	public virtual void ExitAddressComponentSuffix([NotNull] ExpressionParser.AddressComponentSuffixContext context) { }
	public virtual void EnterChoiceComponentSuffix([NotNull] ExpressionParser.ChoiceComponentSuffixContext context) { }
	public virtual void ExitChoiceComponentSuffix([NotNull] ExpressionParser.ChoiceComponentSuffixContext context) { }
	public virtual void EnterListComponentSuffix([NotNull] ExpressionParser.ListComponentSuffixContext context) { }
	public virtual void ExitListComponentSuffix([NotNull] ExpressionParser.ListComponentSuffixContext context) { }
	public virtual void EnterSealedComponentSuffix([NotNull] ExpressionParser.SealedComponentSuffixContext context) { }
	public virtual void ExitSealedComponentSuffix([NotNull] ExpressionParser.SealedComponentSuffixContext context) { }

	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void EnterEveryRule([NotNull] Antlr4.Runtime.ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void ExitEveryRule([NotNull] Antlr4.Runtime.ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitTerminal([NotNull] Antlr4.Runtime.Tree.ITerminalNode node) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitErrorNode([NotNull] Antlr4.Runtime.Tree.IErrorNode node) { }
}
} // namespace Pelravel.Responder.Core.DataModel.Services.Internal.Antlr.Generated
