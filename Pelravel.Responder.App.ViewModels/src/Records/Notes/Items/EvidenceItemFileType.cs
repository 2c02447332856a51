/*
 * Kinds of document evidence file; File is the zero default.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public enum EvidenceItemFileType
{
    File,
    Pdf,
    Word,
    Csv,
}
