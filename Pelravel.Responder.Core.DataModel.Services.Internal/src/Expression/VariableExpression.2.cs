/*
 * Value object naming a variable: two instances are equal when their names match, and the hash
 * code follows the name.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    public class VariableExpression : IVariableExpression
    {
        private readonly string _variableName;

        public VariableExpression(string variableName)
        {
            this._variableName = variableName;
        }

        public string VariableName => this._variableName;

        protected bool Equals(VariableExpression other)
        {
            // String == compares ordinally and case-sensitively, and two null names count as
            // equal.
            return this._variableName == other._variableName;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires an exact type match, so an instance of a subclass never equals this type.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((VariableExpression)obj);
        }

        public override int GetHashCode()
        {
            // A null name hashes to 0, which keeps hashing consistent with null names comparing
            // equal.
            return this._variableName?.GetHashCode() ?? 0;
        }
    }
}
