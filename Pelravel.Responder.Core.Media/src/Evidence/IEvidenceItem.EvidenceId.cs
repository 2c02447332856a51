/*
 * Adds the EvidenceId property to the partial IEvidenceItem contract.
 */
namespace Pelravel.Responder.Core.Media.Evidence;

public partial interface IEvidenceItem
{
    string EvidenceId { get; }
}
