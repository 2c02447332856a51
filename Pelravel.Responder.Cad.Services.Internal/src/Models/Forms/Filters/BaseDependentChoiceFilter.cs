/*
 * Base class for dependent-choice filters. FilteredCodes recomputes through EvaluateCodes on every
 * read instead of caching, and subclasses call RaiseCodeChanges to tell listeners to read it
 * again. Activate and Deactivate do nothing unless they are overridden.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Filters;

public abstract class BaseDependentChoiceFilter : IDependentChoiceFilter
{
    public event EventHandler? FilteredCodesChanged;

    public IEnumerable<Code>? FilteredCodes => EvaluateCodes();
    public virtual void Activate(ICodeField dependentField, IFormUpdateContext context)
    {
    }

    public virtual void Deactivate()
    {
    }

    protected abstract IEnumerable<Code>? EvaluateCodes();

    protected void RaiseCodeChanges()
    {
        FilteredCodesChanged?.Invoke(this, EventArgs.Empty);
    }
}
