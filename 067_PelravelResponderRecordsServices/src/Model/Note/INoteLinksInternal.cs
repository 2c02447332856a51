using Pelravel.Responder.Records.Services.Internal.Model.IncidentRecord;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Pelravel.Responder.Records.Services.Model.Note.Links;
using System;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
{
    public interface INoteLinksInternal : INoteLinks
    {
        object Lock { get; }

        IIncidentRecordReference GetIncidentRecordReference(string caseNumber);

        void EditLink(Action<INoteUpdateContext> update);

        void EditLinkAndDeleteUnlinked(Action<INoteUpdateContext> update);
    }
}
