/*
 * Identifies an evidence item's content on the server: an evidence id (with the report number it
 * was filed under, where known), or a drive id for files kept on the drive.
 */
namespace Pelravel.Responder.Core.Media.Evidence;

public record EvidenceKey(string? EvidenceId, string? DriveId, string? ReportNumber)
{
    public static EvidenceKey FromEvidence(string evidenceId, string? reportNumber) => new(evidenceId, null, reportNumber);

    public static EvidenceKey FromDrive(string driveId) => new(null, driveId, null);
}
