using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalPrimitiveField : IPrimitiveField, IInternalField
{
    bool IsDefaultAndUnedited { get; }

    /// <param name="value">Object is accepted as a parameter due to calculations requiring different data types</param>
    /// <returns>Did the value change</returns>
    bool SetValueFromCalculation(object? value, IFormUpdateContext context);
}
