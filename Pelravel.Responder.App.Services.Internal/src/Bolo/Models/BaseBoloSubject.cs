/*
 * Serves as the shared base for a bolo's subjects. It holds each subject's Id and attachments and
 * ties them to the owning bolo. Reads go through the root bolo's lock, so a subject and its bolo
 * are serialised by the same lock. UpdateFromDto refreshes the attachments and then passes
 * ContentsChanged and this subject to the update context. Subclasses that override it must call
 * the base version to keep attachments current.
 */
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.Services.Internal.Bolo.Dtos;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.Media.Evidence;
using System;
using System.Threading;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Models
{
    public abstract class BaseBoloSubject : IBoloSubject, IBoloContent
    {
        private readonly IBoloInternal _root;
        private readonly BoloAttachments _attachments;
        private string _id;

        public abstract string Label { get; }

        protected BaseBoloSubject(string id, IBoloInternal root, IEvidenceService evidenceService)
        {
            // The attachments are built from the constructor parameters, so they receive the root
            // before _root is assigned.
            _attachments = new BoloAttachments(this, root, evidenceService);
            _root = root;
            _id = id;
        }

        /// <summary>
        /// Returns the root bolo's lock rather than a lock of its own, so every subject of one bolo
        /// contends on the same lock.
        /// </summary>
        protected Lock Lock => _root.Lock;
        public IBolo Bolo => _root;
        public abstract bool MatchesFilter(BoloFilter filter);

        public string Id
        {
            get
            {
                // Disposing the scope at the end of the getter releases the lock.
                using var _ = Lock.EnterScope();
                return _id;
            }
        }

        public IBoloAttachments Attachments
        {
            get
            {
                using var _ = Lock.EnterScope();
                return _attachments;
            }
        }

        public event EventHandler ContentsChanged;

        public virtual void UpdateFromDto(BoloSubject boloSubject, IBoloUpdateContext context)
        {
            _attachments.UpdateFromDto(boloSubject.Attachments, context);
            // The event is passed to the update context along with this subject as sender, instead
            // of being invoked directly here.
            context.FireEventPostUpdate(ContentsChanged, this);
        }
    }
}
