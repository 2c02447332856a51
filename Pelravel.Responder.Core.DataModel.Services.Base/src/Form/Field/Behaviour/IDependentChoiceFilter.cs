/*
 * A filter that narrows a dependent code field's choices: it is activated on that field with an
 * update context and exposes FilteredCodes with a plain EventHandler change event.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public interface IDependentChoiceFilter
{
    event EventHandler FilteredCodesChanged;

    IEnumerable<Code> FilteredCodes { get; }

    void Activate(ICodeField dependentField, IFormUpdateContext context);
    void Deactivate();
}
