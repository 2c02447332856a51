/*
 * Announces that a section with the given ID was added to the form under the given root node.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;

using Pelravel.Responder.Core.DataModel.Services.Form.Node;

public class FormSectionAddedMessage : BaseFormMessage
{
    public FormSectionAddedMessage(IRootNode rootNode, string sectionId) : base(rootNode)
    {
        SectionId = sectionId;
    }

    public string SectionId { get; }
}
