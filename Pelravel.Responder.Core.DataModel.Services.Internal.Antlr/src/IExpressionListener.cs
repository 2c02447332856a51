namespace Pelravel.Responder.Core.DataModel.Services.Internal.Antlr.Generated {
    // Generated from Expression.g4 by ANTLR 4.13.1
    using Antlr4.Runtime.Misc;
    using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;
    using IToken = Antlr4.Runtime.IToken;

    /// <summary>
    /// This interface defines a complete listener for a parse tree produced by
    /// <see cref="ExpressionParser"/>.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.13.1")]
    [System.CLSCompliant(false)]
    public interface IExpressionListener : IParseTreeListener {
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.expressionTerminated"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterExpressionTerminated([NotNull] ExpressionParser.ExpressionTerminatedContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.expressionTerminated"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitExpressionTerminated([NotNull] ExpressionParser.ExpressionTerminatedContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.dependsOnPathTerminated"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterDependsOnPathTerminated([NotNull] ExpressionParser.DependsOnPathTerminatedContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.dependsOnPathTerminated"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitDependsOnPathTerminated([NotNull] ExpressionParser.DependsOnPathTerminatedContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.anyPathTerminated"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAnyPathTerminated([NotNull] ExpressionParser.AnyPathTerminatedContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.anyPathTerminated"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAnyPathTerminated([NotNull] ExpressionParser.AnyPathTerminatedContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.titlePathTerminated"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTitlePathTerminated([NotNull] ExpressionParser.TitlePathTerminatedContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.titlePathTerminated"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTitlePathTerminated([NotNull] ExpressionParser.TitlePathTerminatedContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.expression"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterExpression([NotNull] ExpressionParser.ExpressionContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.expression"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitExpression([NotNull] ExpressionParser.ExpressionContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.variableExpression"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterVariableExpression([NotNull] ExpressionParser.VariableExpressionContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.variableExpression"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitVariableExpression([NotNull] ExpressionParser.VariableExpressionContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.pathExpression"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterPathExpression([NotNull] ExpressionParser.PathExpressionContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.pathExpression"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitPathExpression([NotNull] ExpressionParser.PathExpressionContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.titlePath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTitlePath([NotNull] ExpressionParser.TitlePathContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.titlePath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTitlePath([NotNull] ExpressionParser.TitlePathContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.dependsOnPath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterDependsOnPath([NotNull] ExpressionParser.DependsOnPathContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.dependsOnPath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitDependsOnPath([NotNull] ExpressionParser.DependsOnPathContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.anyPath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAnyPath([NotNull] ExpressionParser.AnyPathContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.anyPath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAnyPath([NotNull] ExpressionParser.AnyPathContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.absolutePath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAbsolutePath([NotNull] ExpressionParser.AbsolutePathContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.absolutePath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAbsolutePath([NotNull] ExpressionParser.AbsolutePathContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.relativePath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterRelativePath([NotNull] ExpressionParser.RelativePathContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.relativePath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitRelativePath([NotNull] ExpressionParser.RelativePathContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.ascendingRelativePath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAscendingRelativePath([NotNull] ExpressionParser.AscendingRelativePathContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.ascendingRelativePath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAscendingRelativePath([NotNull] ExpressionParser.AscendingRelativePathContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.descendingPath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterDescendingPath([NotNull] ExpressionParser.DescendingPathContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.descendingPath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitDescendingPath([NotNull] ExpressionParser.DescendingPathContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.currentPath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCurrentPath([NotNull] ExpressionParser.CurrentPathContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.currentPath"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCurrentPath([NotNull] ExpressionParser.CurrentPathContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.pathCurrent"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterPathCurrent([NotNull] ExpressionParser.PathCurrentContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.pathCurrent"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitPathCurrent([NotNull] ExpressionParser.PathCurrentContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.pathRoot"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterPathRoot([NotNull] ExpressionParser.PathRootContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.pathRoot"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitPathRoot([NotNull] ExpressionParser.PathRootContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.pathParent"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterPathParent([NotNull] ExpressionParser.PathParentContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.pathParent"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitPathParent([NotNull] ExpressionParser.PathParentContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.pathField"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterPathField([NotNull] ExpressionParser.PathFieldContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.pathField"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitPathField([NotNull] ExpressionParser.PathFieldContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="ExpressionParser.pathSuffix"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterPathSuffix([NotNull] ExpressionParser.PathSuffixContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="ExpressionParser.pathSuffix"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitPathSuffix([NotNull] ExpressionParser.PathSuffixContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>ComponentSuffix</c>
        /// labeled alternative in <see cref="ExpressionParser.componentSuffix"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterComponentSuffix([NotNull] ExpressionParser.ComponentSuffixContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>ComponentSuffix</c>
        /// labeled alternative in <see cref="ExpressionParser.componentSuffix"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitComponentSuffix([NotNull] ExpressionParser.ComponentSuffixContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>RangeComponentSuffix</c>
        /// labeled alternative in <see cref="ExpressionParser.componentSuffix"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterRangeComponentSuffix([NotNull] ExpressionParser.RangeComponentSuffixContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>RangeComponentSuffix</c>
        /// labeled alternative in <see cref="ExpressionParser.componentSuffix"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitRangeComponentSuffix([NotNull] ExpressionParser.RangeComponentSuffixContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>AddressComponentSuffix</c>
        /// labeled alternative in <see cref="ExpressionParser.componentSuffix"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterAddressComponentSuffix([NotNull] ExpressionParser.AddressComponentSuffixContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>AddressComponentSuffix</c>
        /// labeled alternative in <see cref="ExpressionParser.componentSuffix"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitAddressComponentSuffix([NotNull] ExpressionParser.AddressComponentSuffixContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>ChoiceComponentSuffix</c>
        /// labeled alternative in <see cref="ExpressionParser.componentSuffix"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterChoiceComponentSuffix([NotNull] ExpressionParser.ChoiceComponentSuffixContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>ChoiceComponentSuffix</c>
        /// labeled alternative in <see cref="ExpressionParser.componentSuffix"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitChoiceComponentSuffix([NotNull] ExpressionParser.ChoiceComponentSuffixContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>ListComponentSuffix</c>
        /// labeled alternative in <see cref="ExpressionParser.componentSuffix"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterListComponentSuffix([NotNull] ExpressionParser.ListComponentSuffixContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>ListComponentSuffix</c>
        /// labeled alternative in <see cref="ExpressionParser.componentSuffix"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitListComponentSuffix([NotNull] ExpressionParser.ListComponentSuffixContext context);
        /// <summary>
        /// Enter a parse tree produced by the <c>SealedComponentSuffix</c>
        /// labeled alternative in <see cref="ExpressionParser.componentSuffix"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSealedComponentSuffix([NotNull] ExpressionParser.SealedComponentSuffixContext context);
        /// <summary>
        /// Exit a parse tree produced by the <c>SealedComponentSuffix</c>
        /// labeled alternative in <see cref="ExpressionParser.componentSuffix"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSealedComponentSuffix([NotNull] ExpressionParser.SealedComponentSuffixContext context);
    }
} // namespace Pelravel.Responder.Core.DataModel.Services.Internal.Antlr.Generated
