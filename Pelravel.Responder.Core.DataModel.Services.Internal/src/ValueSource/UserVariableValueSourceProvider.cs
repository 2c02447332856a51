/*
 * Maps the $currentUser variable names onto string constant sources filled from the identity's
 * current user: title, name parts, suffix, email and two combined name forms. The user is read
 * when the source is created, so each constant holds the value seen at that moment, and later
 * identity changes need a new source.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource {
    public class UserVariableValueSourceProvider : IVariableValueSourceProvider {
        private readonly IIdentitySource _identity;

        public UserVariableValueSourceProvider(IIdentitySource identity) {
            _identity = identity;
        }

        public IValueSource? CreateVariableValueSource(INode startNode, IVariableExpression variableExpression, IValueSourceFactory factory) {
            IValueSource StringSource(string? value) {
                return factory.CreateConstantValueSource(DataType.String, value);
            }
            // The string switch matches names exactly and is case-sensitive, so any other spelling
            // or casing falls through to null.
            return variableExpression.VariableName switch {
                "$currentUserTitle" => StringSource(_identity.User.Title),
                "$currentUserFirstName" => StringSource(_identity.User.FirstName),
                "$currentUserMiddleName" => StringSource(_identity.User.MiddleName),
                "$currentUserLastName" => StringSource(_identity.User.LastName),
                "$currentUserSuffix" => StringSource(_identity.User.Suffix),
                "$currentUserEmail" => StringSource(_identity.User.Email),
                "$currentUserFirstAndLastNamesCombined" => StringSource(_identity.User.FirstAndLastNamesCombined()),
                "$currentUserAllNamesCombined" => StringSource(_identity.User.AllNamesCombined()),
                _ => null // invalid variable
            };
        }
    }
}
