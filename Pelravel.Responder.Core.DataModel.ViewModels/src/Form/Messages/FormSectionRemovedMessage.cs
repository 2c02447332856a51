/*
 * Announces that a section was removed, giving its parent and, optionally, a sibling.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;

using Pelravel.Responder.Core.DataModel.Services.Form.Node;

public class FormSectionRemovedMessage : BaseFormMessage
{
    public FormSectionRemovedMessage(IRootNode rootNode, string parentNodeId, string sectionId, string siblingId) : base(rootNode)
    {
        ParentNodeId = parentNodeId;
        SectionId = sectionId;
        SiblingId = siblingId;
    }

    public string ParentNodeId { get; }
    public string SectionId { get; }
    public string SiblingId { get; }
    /// <summary>
    /// Focus moves to the sibling if one was given, otherwise to the parent; the value is null when
    /// neither is known.
    /// </summary>
    public string NextFocusId => SiblingId
                                 ?? ParentNodeId;
}
