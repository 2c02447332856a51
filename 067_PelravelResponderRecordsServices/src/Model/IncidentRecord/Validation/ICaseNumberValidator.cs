using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.Records.Services.Internal.Model.IncidentRecord.Validation
{
    public interface ICaseNumberValidator : IAttachedValidation
    {
        void Activate();
        void Deactivate();
    }
}
