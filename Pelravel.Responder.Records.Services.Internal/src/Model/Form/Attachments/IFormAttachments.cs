/*
 * Holds a form's attachments. It is initialised from the form and its FormSpec, converts to and
 * from gateway Attachment DTOs, generates attachments asynchronously, and exposes the evidence ids
 * that the attachments refer to.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Attachments
{
    public interface IFormAttachments
    {
        bool HasAttachmentSpec { get; }

        void Initialize(Form form, FormSpec formSpec);

        bool AreAllAttachmentsUploadedUnsafe();

        ICollection<Attachment> ToDtoUnsafe();

        Task GenerateAttachmentsAsync();

        void LoadFromDtoUnsafe(ICollection<Attachment> attachmentsDto);

        IEnumerable<string> AttachmentEvidenceIds { get; }
    }
}
