/*
 * Keeps a form's generated PDF attachments, keyed by attachment id, and follows each one until its
 * upload is complete. Initialize must run first, because generation and the upload check read the
 * form and the attachment specs it stores. GenerateAttachmentsAsync prints each spec to a PDF,
 * passes it to the capture service for a queued upload, and records a new AttachmentV3 inside a
 * form edit. LoadFromDtoUnsafe merges attachments that arrive in a DTO. Until an attachment is
 * complete, a MetaDataChanged handler on its evidence item copies the content type and evidence id
 * into it and records a form change, and then the handler is removed.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.Media;
using Pelravel.Responder.Core.Media.Capture.Generated;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.App.Services.Internal.Records.Printing;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.App.Services.Internal.Records.Util;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Attachments;

public class FormAttachments : IFormAttachments
{
   private readonly ILogger<FormAttachments> _logger;
   private readonly IEvidenceService _evidenceService;
   private readonly IGeneratedPdfCaptureService _pdfCaptureService;
   private readonly IFormContext _context;
   /// <summary>
   /// Attachment DTOs are keyed by AttachmentId, which is also the Id of the matching evidence
   /// item, so the evidence handlers find an attachment by the item's Id.
   /// </summary>
   private readonly IDictionary<string, AttachmentV3> _attachments = new Dictionary<string, AttachmentV3>();
   private Form _form;
   /// <summary>
   /// Null when a complete workflow lists no attachments, because of Attachments?.ToList(). Empty
   /// when the workflow is not a CompleteWorkflowSpec.
   /// </summary>
   private ICollection<PdfFromHtmlFormAttachment> _attachmentSpec;

   public FormAttachments(ILogger<FormAttachments> logger, IEvidenceService evidenceService, IGeneratedPdfCaptureService pdfCaptureService, IFormContext context)
   {
      _logger = logger;
      _evidenceService = evidenceService;
      _pdfCaptureService = pdfCaptureService;
      _context = context;
   }

   /// <summary>
   /// Calling this again replaces the form and the spec but keeps every attachment already held.
   /// </summary>
   public void Initialize(Form form, FormSpec formSpec)
   {
      _form = form;
      _attachmentSpec = GetAttachmentSpec(formSpec);
   }

   /// <summary>
   /// False for a null spec and for an empty one.
   /// </summary>
   public bool HasAttachmentSpec => _attachmentSpec != null && _attachmentSpec.Any();
   public IEnumerable<string> AttachmentEvidenceIds => _attachments.Values.Select(x => x.EvidenceId);

   #region IDtoSectionNodeData

   /// <summary>
   /// Builds a new list on every call.
   /// </summary>
   public ICollection<AttachmentV3> ToDtoUnsafe()
   {
      return _attachments.Values.ToList();
   }

   /// <summary>
   /// Null input is ignored. An id already held updates that attachment; an unknown id is added
   /// and, unless it has finished uploading, is tied to an evidence item.
   /// </summary>
   public void LoadFromDtoUnsafe(ICollection<AttachmentV3> attachmentsDto)
   {
      if (attachmentsDto == null)
         return;

      attachmentsDto.ForEach(dto =>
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

   #endregion IDtoSectionNodeData

   #region File Capture

   /// <summary>
   /// Only a CompleteWorkflowSpec gives attachments. Any other workflow gives an empty list, so
   /// HasAttachmentSpec is false.
   /// </summary>
   private static List<PdfFromHtmlFormAttachment> GetAttachmentSpec(FormSpec formSpec)
   {
      return formSpec.Workflow switch
      {
         CompleteWorkflowSpec w => w.Attachments?.ToList(),
         _ => new List<PdfFromHtmlFormAttachment>()
      };
   }

   /// <summary>
   /// Only fields that are still null locally are filled, so local values win, and a complete local
   /// attachment is left as it is. When the incoming copy reports complete, the listener on the
   /// evidence item is dropped.
   /// </summary>
   private void UpdateAttachmentFromDtoUnsafe(AttachmentV3 existingAttachment, AttachmentV3 dto)
   {
      if (existingAttachment.IsUploadComplete())
         return;

      existingAttachment.Category ??= dto.Category;
      existingAttachment.ContentType ??= dto.ContentType;
      existingAttachment.EvidenceId ??= dto.EvidenceId;

      if (dto.IsUploadComplete())
         TryRemoveEvidenceListeners(dto.AttachmentId);
   }

   private void CreateAttachmentFromDtoUnsafe(AttachmentV3 dto)
   {
      // The DTO object itself becomes the held attachment. Add throws on a duplicate id, which the
      // TryGetValue check in the caller rules out.
      _attachments.Add(dto.AttachmentId, dto);
      if (dto.IsUploadComplete())
         return;

      // An unfinished attachment gets the evidence item with the same id, fetched or created as an
      // asset. The item is given the DTO's evidence id and content type and is then listened to.
      var item = _evidenceService.GetOrCreateItem(dto.AttachmentId, EvidenceType.File);
      // An evidence key is built only when the DTO has an evidence id.
      var evidenceKey = dto.EvidenceId == null
         ? null
         : new EvidenceKey(
            dto.EvidenceId,
            null,
            null
         );
      item.UpdateFromDto(evidenceKey, null, null, dto.ContentType);
      AddEvidenceListeners(item);
   }

   /// <summary>
   /// The held count must equal the spec count and every attachment must be complete. For example,
   /// with 2 specs, 2 held and one unfinished, the result is false.
   /// </summary>
   public bool AreAllAttachmentsUploadedUnsafe()
   {
      var items = _attachments.Values;
      return items.Count == _attachmentSpec.Count && items.All(x => x.IsUploadComplete());
   }

   /// <summary>
   /// All specs are generated at the same time. A failure in any of them is logged and swallowed,
   /// and attachments from the specs that succeeded are kept.
   /// </summary>
   public async Task GenerateAttachmentsAsync()
   {
      try
      {
         _logger.LogStartOperation("Generating {n} attachments", _attachmentSpec.Count);
         await Task.WhenAll(_attachmentSpec.Select(GenerateSingleAttachmentAsync));
         _logger.LogEndOperationSuccess("Generated attachments");
      }
      catch (Exception e)
      {
         _logger.LogEndOperationFailure(e, "Failed to generate attachments");
      }
   }

   private async Task GenerateSingleAttachmentAsync(PdfFromHtmlFormAttachment spec)
   {
      var input = new FormPrintInput(_form, spec.Template, spec.Layout.ToLayout());
      var stream = await _context.FormPrintService.GeneratePdfStreamAsync(input);
      // The evidence item returned by the capture becomes the attachment, and its Id becomes the
      // attachment id.
      var captured = await _pdfCaptureService.StartCaptureAndQueueForUploadAsync(stream, spec.Filename);
      CreateNewAttachment(captured, spec.Category);
   }

   private void CreateNewAttachment(IEvidenceItem item, string category)
   {
      // The listener is attached before the first sync from the item, so an item that is already
      // complete has its listener removed straight away by that sync.
      _form.Edit(context =>
      {
         var attachment = new AttachmentV3
         {
            AttachmentId = item.Id,
            Category = category,
            ContentType = item.ContentType,
            EvidenceId = item.EvidenceKey?.EvidenceId
         };
         _attachments.Add(item.Id, attachment);
         AddEvidenceListeners(item);
         UpdateAttachmentFromEvidenceItemUnsafe(context, attachment, item);
         context.RecordChange();
      });
   }

   /// <summary>
   /// Events whose sender is not an evidence item are ignored.
   /// </summary>
   private void EvidenceItemOnMetaDataChanged(object sender, EventArgs e)
   {
      if (sender is IEvidenceItem item)
         UpdateAttachmentFromEvidenceItem(item);
   }

   private void UpdateAttachmentFromEvidenceItem(IEvidenceItem item)
   {
      // The event arrives outside any edit, so this opens its own form edit. An unknown id is only
      // logged.
      _form.Edit(context =>
      {
         if (_attachments.TryGetValue(item.Id, out var attachment))
         {
            UpdateAttachmentFromEvidenceItemUnsafe(context, attachment, item);
         }
         else
         {
            _logger.LogWarning("No attachment dto found for attachment {attachmentId}", item.Id);
         }
      });
   }

   /// <summary>
   /// When the content type or evidence id differs from the item's, only null fields are filled and
   /// a change is recorded. For example, a null ContentType takes the item's value.
   /// </summary>
   private void UpdateAttachmentFromEvidenceItemUnsafe(IFormUpdateContext context, AttachmentV3 attachment, IEvidenceItem item)
   {
      if (attachment.ContentType != item.ContentType || attachment.EvidenceId != item.EvidenceKey?.EvidenceId)
      {
         attachment.ContentType ??= item.ContentType;
         attachment.EvidenceId ??= item.EvidenceKey?.EvidenceId;
         context.RecordChange();
      }

      if (attachment.IsUploadComplete())
      {
         // Remove listener, no longer need updates for this item as it has completed upload
         RemoveEvidenceListeners(item);

         _logger.LogInformation("Attachment {attachmentId} completed upload", item.Id);
      }
   }



   private void AddEvidenceListeners(IEvidenceItem item)
   {
      item.MetaDataChanged += EvidenceItemOnMetaDataChanged;
   }

   /// <summary>
   /// The item may no longer exist in the evidence service, and then nothing is unhooked.
   /// </summary>
   private void TryRemoveEvidenceListeners(string attachmentId)
   {
      var item = _evidenceService.GetItemById(attachmentId);
      if (item != null)
         RemoveEvidenceListeners(item);
   }

   private void RemoveEvidenceListeners(IEvidenceItem item)
   {
      item.MetaDataChanged -= EvidenceItemOnMetaDataChanged;
   }

   #endregion File Capture
}
