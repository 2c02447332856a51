/*
 * Common shape of an alert's subjects: a label, a link back to the owning alert, and its
 * attachments.
 */
namespace Pelravel.Responder.App.Services.Bolo.Models
{
    public interface IBoloSubject : IBoloContent
    {
        /// <summary>
        /// A key for the subject within its owning bolo. This key has no meaning outside of the bolo.
        /// </summary>
        string Id { get; }
        string Label { get; }
        IBolo Bolo { get; }
        IBoloAttachments Attachments { get; }
    }
}
