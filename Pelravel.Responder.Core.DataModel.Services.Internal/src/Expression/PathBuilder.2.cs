/*
 * Collects path components in call order and wraps them in a Path. Each Add method appends one
 * component and returns the builder so calls can be chained.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    public class PathBuilder
    {
        private readonly List<PathComponent> pathComponents = new List<PathComponent>();

        public PathBuilder AddPathField(string fieldName)
        {
            this.pathComponents.Add(PathComponent.ForField(fieldName));
            return this;
        }

        public PathBuilder AddPathRoot()
        {
            this.pathComponents.Add(PathComponent.Root);
            return this;
        }

        public PathBuilder AddPathParent()
        {
            this.pathComponents.Add(PathComponent.Parent);
            return this;
        }

        public PathBuilder AddPathCurrent()
        {
            this.pathComponents.Add(PathComponent.Current);
            return this;
        }

        public Path Build()
        {
            // The accumulated list is passed as is and nothing is reset, so calling Build again
            // includes every component added so far.
            return new Path(pathComponents);
        }
    }
}
