using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface IFieldConfig : IDisposable
{
    string Name { get; }
    IDynamicLabel Label { get; }
    IModeBehaviour ModeBehaviour { get; }
    List<IValidator> CustomValidators { get; }
}
