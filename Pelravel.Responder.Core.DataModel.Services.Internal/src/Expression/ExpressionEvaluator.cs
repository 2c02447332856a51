/*
 * Resolves a path to a node in the form tree. The string overload parses the text through the
 * expression factory and continues only for path expressions. The Path overload walks the
 * components in order from the start node, moving to the root, to the parent or to a named child,
 * or staying where it is.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    /// <inheritdoc />
    public class ExpressionEvaluator : IExpressionEvaluator
    {
        private readonly IExpressionFactory _expressionFactory;

        public ExpressionEvaluator(IExpressionFactory expressionFactory)
        {
            _expressionFactory = expressionFactory;
        }

        /// <inheritdoc />
        public INode FindNode(INode startNode, string pathString)
        {
            Path path;
            // Variable expressions and path expressions with a null path give null rather than an
            // error. Parse errors from the factory still propagate as ExpressionParseException.
            if (!(_expressionFactory.ParseExpression(pathString) is PathExpression pathExpression) ||
                (path = pathExpression.Path) == null)
            {
                return null;
            }

            return FindNode(startNode, path);
        }

        /// <inheritdoc />
        public INode FindNode(INode startNode, Path path)
        {
            INode current = startNode;

            // Each step starts from the node the previous step reached. Example: root, then field
            // a, then field b moves from startNode to its RootNode, then to child a, then to child
            // b.
            path.Components.ForEach(component =>
            {
                switch (component.Type)
                {
                    case PathComponent.ComponentType.Root:
                        current = current.RootNode;
                        break;
                    case PathComponent.ComponentType.Parent:
                        current = current.ParentNode;
                        break;
                    case PathComponent.ComponentType.Field:
                        // If an earlier step produced null, such as a missing child or a missing
                        // parent, this type test fails and InvalidOperationException is thrown. A
                        // null at the last step is returned as is.
                        if (!(current is ICompositeNode<INode> compositeElement))
                        {
                            throw new InvalidOperationException();
                        }
                        current = compositeElement.GetChildByName(component.FieldName);
                        break;
                    // A current component leaves the position unchanged, so such steps never alter
                    // the result.
                    case PathComponent.ComponentType.Current:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            });
            
            return current;
        }
    }
}
