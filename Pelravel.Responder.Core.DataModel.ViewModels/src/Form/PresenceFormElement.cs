/*
 * Immutable address of a form element for presence matching: a document, a section of it, or an
 * item in a list section. An item element copies its document and section values from the list
 * section's element.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form;

public struct PresenceFormElement
{
    public static PresenceFormElement ForDocument(string documentId)
    {
        return new(documentId);
    }
    public static PresenceFormElement ForSection(string documentId, string sectionName, string sectionLabel)
    {
        return new(documentId, sectionName, sectionLabel);
    }
    public static PresenceFormElement ForListSectionItem(PresenceFormElement listSectionPresence, string listItemId)
    {
        return new(listSectionPresence.DocumentId, listSectionPresence.SectionName, listSectionPresence.SectionLabel, listItemId);
    }

    private PresenceFormElement(string documentId, string sectionName = null, string sectionLabel = null, string listItemId = null)
    {
        DocumentId = documentId;
        SectionName = sectionName;
        SectionLabel = sectionLabel;
        ListItemId = listItemId;
        // A section with neither a name nor a label counts as document-level, so its presence
        // tracker lists every user on the document.
        IsDocumentLevelPresence = string.IsNullOrEmpty(sectionName) && string.IsNullOrEmpty(sectionLabel);
    }

    public string DocumentId { get; }
    public string SectionName { get; }
    public string SectionLabel { get; }
    public string ListItemId { get; }
    public bool IsDocumentLevelPresence { get; }
}
