/*
 * Base for conditions whose value follows a service outside the form (features, permissions, the
 * current CAD incident). Such a service raises its events outside any form update, so
 * EditFormSafe re-evaluates the condition inside an edit of the source node's form, which takes
 * the form's lock and hands the change on with an update context. A node that is not in a form
 * yet has nothing to update.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate;

public abstract class BaseExternallyDrivenCondition : BaseCondition
{
    private readonly INode _sourceNode;

    protected BaseExternallyDrivenCondition(INode sourceNode)
    {
        _sourceNode = sourceNode;
    }

    protected void EditFormSafe(object? sender, EventArgs e)
    {
        (_sourceNode.RootNode as IInternalRootNode)?.Edit(OnSourceChanged);
    }
}
