/*
 * Collects path components in call order and wraps them in a Path.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    public class PathBuilder
    {
        /// <summary>
        /// Holds both the field steps and the fixed root, parent and current components, in
        /// insertion order.
        /// </summary>
        private readonly List<PathComponent> pathComponents = new List<PathComponent>();

        public PathBuilder AddPathField(string fieldName)
        {
            pathComponents.Add(PathComponent.ForField(fieldName));
            return this;
        }

        public PathBuilder AddPathRoot()
        {
            pathComponents.Add(PathComponent.Root);
            return this;
        }

        public PathBuilder AddPathParent()
        {
            pathComponents.Add(PathComponent.Parent);
            return this;
        }

        public PathBuilder AddPathCurrent()
        {
            pathComponents.Add(PathComponent.Current);
            return this;
        }

        public Path Build()
        {
            // The components keep the order of the Add calls, which is the order in which
            // ExpressionEvaluator walks them. Calling Build again after more Add calls includes
            // the new components.
            return new Path(pathComponents);
        }
    }
}
