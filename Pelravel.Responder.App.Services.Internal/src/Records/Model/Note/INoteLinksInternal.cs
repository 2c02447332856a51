/*
 * Adds internal access to a note's links: a lock object, lookup of an incident record reference by
 * case number, and two edit calls that each take a callback receiving the note update context.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Records.Model.Note.Links;
using System;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note
{
    public interface INoteLinksInternal : INoteLinks
    {
        object Lock { get; }

        IIncidentRecordReference GetIncidentRecordReference(string caseNumber);

        void EditLink(Action<INoteUpdateContext> update);

        void EditLinkAndDeleteUnlinked(Action<INoteUpdateContext> update);
    }
}
