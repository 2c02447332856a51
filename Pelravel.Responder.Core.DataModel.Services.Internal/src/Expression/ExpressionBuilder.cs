/*
 * Collects the parts of an expression as parse events arrive and turns them into either a variable
 * expression or a path expression. Path components accumulate in order inside a PathBuilder. The
 * suffix and the variable name each hold a single value, and setting either again replaces the
 * earlier one.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    public class ExpressionBuilder 
    {
        private readonly PathBuilder _pathBuilder = new PathBuilder();
        /// <summary>
        /// Only the most recently set suffix is kept.
        /// </summary>
        private PathSuffix _pathSuffix = null;
        private string _variableName = null;

        public ExpressionBuilder AddPathField(string fieldName)
        {
            _pathBuilder.AddPathField(fieldName);
            return this;
        }

        public ExpressionBuilder AddPathRoot()
        {
            _pathBuilder.AddPathRoot();
            return this;
        }

        public ExpressionBuilder AddPathParent()
        {
            _pathBuilder.AddPathParent();
            return this;
        }

        public ExpressionBuilder AddPathCurrent()
        {
            _pathBuilder.AddPathCurrent();
            return this;
        }

        public ExpressionBuilder SetSuffix(PathSuffix.SuffixType type, string value)
        {
            _pathSuffix = new PathSuffix(type, value);
            return this;
        }

        public ExpressionBuilder SetVariableName(string variableName)
        {
            _variableName = variableName;
            return this;
        }

        /// <summary>
        /// Example: a variable name with no components and no suffix gives a VariableExpression.
        /// Components with or without a suffix give a PathExpression. With nothing set, the result
        /// is a PathExpression with an empty path and a null suffix.
        /// </summary>
        public IExpression Build()
        {
            Path path = _pathBuilder.Build();

            if (_variableName != null)
            {
                // A variable name together with even one path component or a suffix is rejected,
                // so an expression is never half variable and half path.
                if (!path.IsEmpty || _pathSuffix != null)
                {
                    throw new ExpressionParseException("Cannot build expression from both variable and path");
                }
            }

            if (_variableName != null)
            {
                return new VariableExpression(_variableName);
            }

            return new PathExpression(path, _pathSuffix);
        }
    }
}
