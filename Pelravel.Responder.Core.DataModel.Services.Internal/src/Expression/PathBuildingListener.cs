/*
 * Builds a plain Path from ANTLR exit events for path rules. It handles no variable or suffix
 * events, so only component steps are recorded. Result builds from the accumulated components each
 * time it is read.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Internal.Antlr.Generated;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    public class PathBuildingListener : ExpressionBaseListener, IBuildingListener<Path>
    {
        private readonly PathBuilder _builder = new PathBuilder();

        public Path Result => _builder.Build();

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
            // The field name is the text the field rule matched.
            _builder.AddPathField(context.GetText());
        }
    }
}
