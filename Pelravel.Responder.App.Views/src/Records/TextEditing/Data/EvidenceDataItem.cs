/*
 * Wraps an evidence item reference as an IMediaDataItem.
 */
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.Views.Records.TextEditing.Data;

public class EvidenceDataItem : IMediaDataItem
{
    public IEvidenceItem EvidenceItem { get; set; }
}
