/*
 * The attachments of an alert's subject, keyed by the attachment id.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Bolo.Models;

public interface IBoloAttachments : ISubModelCollection<IBoloSubject, string, IBoloAttachment>;
