/*
 * Turns the $agencyCountry and $agencyState variables into string constant sources filled from the
 * country and state properties of the available spec's package info, which each call reads anew.
 */
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource {
    public class SpecVariableValueSourceProvider : IVariableValueSourceProvider {
        private readonly ISpecService _specService;

        public SpecVariableValueSourceProvider(ISpecService specService) {
            _specService = specService;
        }

        public IValueSource? CreateVariableValueSource(
            INode startNode,
            IVariableExpression variableExpression,
            IValueSourceFactory factory
        ) {
            // This local helper makes every case build the same String-typed constant through the
            // supplied factory.
            IValueSource StringSource(string? value) {
                return factory.CreateConstantValueSource(DataType.String, value);
            }
            // A null PackageInfo gives a null string through the null-conditional, so the variable
            // still resolves, to a null constant. Unrecognised names return null instead of a
            // source.
            return variableExpression.VariableName switch {
                "$agencyCountry" => StringSource(_specService.AvailableSpec.PackageInfo?.Properties["country"]),
                "$agencyState" => StringSource(_specService.AvailableSpec.PackageInfo?.Properties["state"]),
                _ => null // invalid variable
            };
        }
    }
}
