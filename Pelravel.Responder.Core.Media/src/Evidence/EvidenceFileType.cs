/*
 * Finer file kinds matched from exact content types, with File as the fallback.
 */
namespace Pelravel.Responder.Core.Media.Evidence;

public enum EvidenceFileType
{
    File,
    Pdf,
    Word,
    Csv
}
