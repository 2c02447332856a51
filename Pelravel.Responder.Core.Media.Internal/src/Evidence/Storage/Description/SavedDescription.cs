/*
 * Persisted form of an evidence description: its own Id, the related evidence id, the text and its
 * send status.
 */
using Pelravel.Responder.Core.Media.Internal.Evidence.Models.Description;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Description
{
    public class SavedDescription
    {
        public string Id { get; set; }

        public string EvidenceId { get; set; }

        public string Description { get; set; }

        public DescriptionSendStatus SendStatus { get; set; }
    }
}
