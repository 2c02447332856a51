/*
 * Names a variable and compares instances by that name alone.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    public class VariableExpression : IVariableExpression
    {
        public VariableExpression(string variableName)
        {
            _variableName = variableName;
        }

        private readonly string _variableName;
        public string VariableName => _variableName;

        protected bool Equals(VariableExpression other)
        {
            // String == is ordinal and case-sensitive, so differently cased names are different
            // variables. Two null names count as equal, and a null name hashes to 0.
            return _variableName == other._variableName;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact runtime type must match, as in PathExpression.
            if (obj.GetType() != GetType()) return false;
            return Equals((VariableExpression)obj);
        }

        public override int GetHashCode()
        {
            return _variableName != null ? _variableName.GetHashCode() : 0;
        }
    }
}
