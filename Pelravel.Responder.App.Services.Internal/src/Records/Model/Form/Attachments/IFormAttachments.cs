/*
 * Keeps a form's attachments. They are initialized from the Form and its FormSpec, converted to
 * and from AttachmentV3 DTOs, generated asynchronously and checked for upload completion. It also
 * lists the evidence ids of its attachments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Attachments
{
    public interface IFormAttachments
    {
        void Initialize(Form form, FormSpec formSpec);

        /// <summary>
        /// Returns the attachments as DTOs.
        /// </summary>
        ICollection<AttachmentV3> ToDtoUnsafe();
        /// <summary>
        /// Sets the value of the underlying DTO field, forces a new evidence file set to be generated, and triggers sync.
        /// </summary>
        /// <param name="attachmentsDto">the attachments DTO to load from</param>
        void LoadFromDtoUnsafe(ICollection<AttachmentV3> attachmentsDto);
        /// <summary>
        /// read-only access for attachment manifest
        /// </summary>
        bool HasAttachmentSpec { get; }
        /// <summary>
        /// Checks whether synced, and does not check whether a sync is in progress or has failed.
        /// It just checks whether the form has synced all the attachments we require.
        /// </summary>
        bool AreAllAttachmentsUploadedUnsafe();

        /// <summary>
        /// Returns a Task, whereas IFormInternal exposes generation only as a void fire-and-forget
        /// call.
        /// </summary>
        Task GenerateAttachmentsAsync();

        IEnumerable<string> AttachmentEvidenceIds { get; }
    }
}
