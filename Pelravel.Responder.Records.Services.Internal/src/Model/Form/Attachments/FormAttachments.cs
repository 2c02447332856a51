/*
 * Keeps a form's attachment records, keyed by attachment id, and keeps them in step with evidence
 * items that are still uploading. Initialize stores the form and its PDF-from-HTML attachment
 * specs. GenerateAttachmentsAsync renders and uploads one attachment per spec, adds a record for
 * each inside a form edit, and subscribes to that item's metadata events. LoadFromDtoUnsafe merges
 * saved records: new ones are added and, if incomplete, reattached to their evidence item, while
 * existing ones only get their null fields filled. Each metadata event copies the content type and
 * evidence id into the record and drops the listener once both are set.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Core.Media.Evidence;
using IFormAttachments = Pelravel.Responder.Records.Services.Model.Form.Attachments.IFormAttachments;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Attachments
{
    public class FormAttachments : IFormAttachments
    {
        private readonly ILogger<FormAttachments> _logger;
        private readonly IEvidenceService _evidenceService;
        private readonly IFormContext _context;

        private Form _form;
        private ICollection<PdfFromHtmlFormAttachment> _attachmentSpec;

        // Matching AttachmentDto.AttachmentId -> AttachmentDto
        private readonly IDictionary<string, Attachment> _attachments = new Dictionary<string, Attachment>();

        public FormAttachments(
            ILogger<FormAttachments> logger,
            IEvidenceService evidenceService,
            IFormContext context)
        {
            _logger = logger;
            _evidenceService = evidenceService;
            _context = context;
        }

        /// <summary>
        /// Must run before generation, HasAttachmentSpec or the upload check. Specs of any other
        /// attachment type are filtered out, and the spec list stays null when formSpec.Attachments
        /// is null.
        /// </summary>
        public void Initialize(Form form, FormSpec formSpec)
        {
            _form = form;
            _attachmentSpec = formSpec.Attachments?.OfType<PdfFromHtmlFormAttachment>().ToList();
        }

        // Must be called within Form.Edit() change
        public ICollection<Attachment> ToDtoUnsafe()
        {
            // Returns a new list of the stored Attachment objects themselves, so changing an
            // element changes the tracked record.
            return _attachments.Values.ToList();
        }

        // Must be called within Form.Edit() change
        public void LoadFromDtoUnsafe(ICollection<Attachment> attachmentsDto)
        {
            // A null collection is ignored. If one id appears twice in the input, the first
            // occurrence creates the record and the second updates it.
            attachmentsDto?.ForEach(dto =>
            {
                if (_attachments.TryGetValue(dto.AttachmentId, out var existingAttachment))
                {
                    UpdateAttachmentFromDtoUnsafe(existingAttachment, dto);
                }
                else
                {
                    CreateAttachmentFromDtoUnsafe(dto);
                }
            });
        }
        
        // Must be called within Form.Edit() change
        private void UpdateAttachmentFromDtoUnsafe(Attachment existingAttachment, Attachment dto)
        {
            // Once a record has both an evidence id and a content type, incoming data no longer
            // changes it.
            if (existingAttachment.IsUploadComplete())
            {
                // Do not overwrite a complete upload
                return;
            }
            
            // Only null fields are filled. A field holding an empty string keeps its value here,
            // even though IsUploadComplete treats it as missing.
            existingAttachment.Category ??= dto.Category;
            existingAttachment.ContentType ??= dto.ContentType;
            existingAttachment.EvidenceId ??= dto.EvidenceId;

            // A complete incoming dto means the upload finished, so the listener is dropped. The
            // removal does nothing when the evidence service has no item with this id.
            if (dto.IsUploadComplete())
            {
                TryRemoveEvidenceListeners(dto.AttachmentId);
            }
        }

        // Must be called within Form.Edit() change
        private void CreateAttachmentFromDtoUnsafe(Attachment dto)
        {
            // The dto instance itself is stored, so later updates change the same object.
            _attachments.Add(dto.AttachmentId, dto);

            // Load from any in progress uploads
            if (!dto.IsUploadComplete())
            {
                // The evidence item is keyed by the attachment id, so the item's Id later maps its
                // metadata events back to this record.
                var item = _evidenceService.GetOrCreateItem(dto.AttachmentId, EvidenceType.AttachmentPdf);
                
                // We only have basic information in the dto before reconnecting is required
                // Other metadata fields (hashes, size, etc) will become available after reconnecting in GetServiceStateAsyncInternal
                item.UpdateFromDto(dto.EvidenceId, null, null, dto.ContentType);
                
                // Completion of the reconnected upload then arrives through
                // EvidenceItemOnMetaDataChanged.
                AddEvidenceListeners(item);
            }
        }

        public bool HasAttachmentSpec => _attachmentSpec != null && _attachmentSpec.Any();

        /// <summary>
        /// With 2 specs and 1 record the result is false. With 2 and 2, it is still false if either
        /// record lacks an evidence id or a content type.
        /// </summary>
        public bool AreAllAttachmentsUploadedUnsafe()
        {
            var allAttachments = _attachments.Values;
            if (allAttachments.Count != _attachmentSpec.Count)
            {
                // Attachments have not even been created yet, not uploaded
                return false;
            }

            return allAttachments.All(x => x.IsUploadComplete());
        }

        /// <summary>
        /// Records that are not yet complete can yield a null or empty id.
        /// </summary>
        public IEnumerable<string> AttachmentEvidenceIds => _attachments.Values.Select(x => x.EvidenceId);

        public async Task GenerateAttachmentsAsync()
        {
            try
            {
                _logger.LogStartOperation("Generating {n} attachments", _attachmentSpec.Count);
                // All specs run concurrently. Records from uploads that succeed are already added
                // even if another fails. The failure is only logged, so the returned task
                // completes normally either way.
                await Task.WhenAll(_attachmentSpec.Select(GenerateSingleAttachmentAsync));
                _logger.LogEndOperationSuccess("Generated attachments");
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Failed to generate attachments");
            }
        }

        private async Task GenerateSingleAttachmentAsync(PdfFromHtmlFormAttachment spec)
        {
            // The context renders the template and uploads it. The returned item supplies the id,
            // content type and evidence id for the new record.
            var item = await _context.GenerateAndUploadAttachmentAsync(_form, spec.Template, spec.Filename);
            CreateNewAttachment(item, spec.Category);
        }

        private void CreateNewAttachment(IEvidenceItem item, string category)
        {
            // Adding the record and recording the change happen in one form edit.
            _form.Edit(context =>
            {
                var dto = new Attachment
                {
                    AttachmentId = item.Id,
                    Category = category,
                    ContentType = item.ContentType,
                    EvidenceId = item.EvidenceId,
                };

                _attachments.Add(item.Id, dto);
                AddEvidenceListeners(item);
                // This runs after subscribing, so an item that is already complete has its
                // listener removed at once. The record's fields already equal the item's, so no
                // change is recorded inside this call.
                UpdateAttachmentFromEvidenceItemUnsafe(context, dto, item);
                context.RecordChange();
            });
        }

        /// <summary>
        /// Events from senders that are not evidence items are ignored.
        /// </summary>
        private void EvidenceItemOnMetaDataChanged(object? sender, EventArgs e)
        {
            if (sender is IEvidenceItem evidenceItem)
            {
                UpdateAttachmentFromEvidenceItem(evidenceItem);
            }
        }

        private void UpdateAttachmentFromEvidenceItem(IEvidenceItem item)
        {
            _form.Edit(context =>
            {
                if (_attachments.TryGetValue(item.Id, out var attachment))
                {
                    UpdateAttachmentFromEvidenceItemUnsafe(context, attachment, item);
                    return;
                }
                
                // An id with no record is only logged, and the form is not changed.
                _logger.LogWarning("No attachment dto found for attachment {attachmentId}", item.Id);
            });
        }

        private void UpdateAttachmentFromEvidenceItemUnsafe(IFormUpdateContext context, Attachment attachment, IEvidenceItem item)
        {
            // Only null fields are filled. A different non-null value already on the record is
            // kept, yet the change is still recorded. For example, a record with a null content
            // type takes the item's content type.
            if (attachment.ContentType != item.ContentType || attachment.EvidenceId != item.EvidenceId)
            {
                attachment.ContentType ??= item.ContentType;
                attachment.EvidenceId ??= item.EvidenceId;
                context.RecordChange();
            }

            // Both fields being set ends tracking for this item.
            if (attachment.IsUploadComplete())
            {
                RemoveEvidenceListeners(item);
                _logger.LogInformation("Attachment {attachmentId} completed upload", item.Id);
            }
        }

        private void AddEvidenceListeners(IEvidenceItem item)
        {
            item.MetaDataChanged += EvidenceItemOnMetaDataChanged;
        }

        private void TryRemoveEvidenceListeners(string attachmentId)
        {
            // The lookup is by attachment id, which matches the evidence item's id.
            var item = _evidenceService.GetItemById(attachmentId);
            if (item != null)
            {
                RemoveEvidenceListeners(item);
            }
        }

        // This should only be called if a listener was actually added
        private void RemoveEvidenceListeners(IEvidenceItem item)
        {
            item.MetaDataChanged -= EvidenceItemOnMetaDataChanged;
        }
    }
}
