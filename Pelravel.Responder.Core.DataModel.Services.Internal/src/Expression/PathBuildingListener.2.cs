/*
 * Builds a Path while an ANTLR parse tree is walked. Each exit callback for a current, root,
 * parent or field node appends the matching component, so components appear in the order those
 * nodes are exited. Result should be read after the walk is complete.
 */
using Antlr4.Runtime;
using Pelravel.Responder.Core.DataModel.Services.Internal.Antlr.Generated;
using static Pelravel.Responder.Core.DataModel.Services.Internal.Antlr.Generated.ExpressionParser;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    public class PathBuildingListener : ExpressionBaseListener, IBuildingListener<Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression.Path>
    {
        private readonly PathBuilder _builder = new PathBuilder();

        public Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression.Path Result => this._builder.Build();

        public override void ExitPathCurrent(PathCurrentContext context)
        {
            this._builder.AddPathCurrent();
        }

        public override void ExitPathRoot(PathRootContext context)
        {
            this._builder.AddPathRoot();
        }

        public override void ExitPathParent(PathParentContext context)
        {
            this._builder.AddPathParent();
        }

        public override void ExitPathField(PathFieldContext context)
        {
            // The field name is the node's full matched text.
            this._builder.AddPathField(context.GetText());
        }
    }
}
