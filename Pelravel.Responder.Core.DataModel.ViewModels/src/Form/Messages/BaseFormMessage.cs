/*
 * Base for form messages, carrying the root node of the form they concern, which may be null.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;

using Pelravel.Responder.Core.DataModel.Services.Form.Node;

public abstract class BaseFormMessage
{
    protected BaseFormMessage(IRootNode rootNode)
    {
        RootNode = rootNode;
    }

    public IRootNode RootNode { get; }
}
