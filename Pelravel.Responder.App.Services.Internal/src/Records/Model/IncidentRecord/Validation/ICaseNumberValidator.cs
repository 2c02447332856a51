/*
 * An attached validation for case numbers that callers switch on with Activate and off with
 * Deactivate.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.IncidentRecord.Validation
{
    public interface ICaseNumberValidator : IAttachedValidation
    {
        void Activate();
        void Deactivate();
    }
}
