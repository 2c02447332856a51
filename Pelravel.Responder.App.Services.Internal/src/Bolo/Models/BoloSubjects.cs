/*
 * Keeps a Bolo's subjects in step with the server list, keyed by subject id. The factory picks
 * person, vehicle or general from the DTO's runtime type, gives the new subject the root Bolo and
 * the evidence service, and fills it at once from the same DTO and context. The update callback
 * forwards to the subject's own UpdateFromDto. Text matching succeeds when any subject matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.Services.Internal.Shared.Models.SubModelCollection;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.Media.Evidence;
using BoloPersonSubjectDto = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.BoloPersonSubject;
using BoloVehicleSubjectDto = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.BoloVehicleSubject;
using BoloGeneralSubjectDto = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.BoloGeneralSubject;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Models;

public class BoloSubjects : BaseSubModelCollection<IBoloInternal, IBolo, string, IBoloSubject, BaseBoloSubject, IBoloUpdateContext>, IBoloSubjects
{
    private readonly IEvidenceService _evidenceService;

    public BoloSubjects(Bolo parent, IBoloInternal root, IEvidenceService evidenceService) : base(parent, root)
    {
        _evidenceService = evidenceService;
    }

    public void UpdateFromDtos(IBoloUpdateContext context, ICollection<BoloSubject> dtos)
    {
        UpdateFromDtos(dtos, 
            subject => subject.Id, 
            UpdateSubjectFromDto, 
            NewSubject,
            context);
    }
    
    private BaseBoloSubject NewSubject(BoloSubject subjectDto, IBoloUpdateContext context)
    {
        var subjectId = subjectDto.Id;
        
        // An unknown DTO subtype throws ArgumentException instead of being skipped.
        BaseBoloSubject boloSubject = subjectDto switch
        {
            BoloPersonSubjectDto => new BoloPersonSubject(subjectId, Root, _evidenceService),
            BoloVehicleSubjectDto => new BoloVehicleSubject(subjectId, Root, _evidenceService),
            BoloGeneralSubjectDto => new BoloGeneralSubject(subjectId, Root, _evidenceService),
            _ => throw new ArgumentException("Unsupported bolo subject type", nameof(subjectDto))
        };
        
        // Each subject type is constructed empty and filled here, so it is fully populated before
        // the factory returns it.
        boloSubject.UpdateFromDto(subjectDto, context);

        return boloSubject;
    }

    private static void UpdateSubjectFromDto(BaseBoloSubject baseBoloSubject, BoloSubject boloSubject,
        IBoloUpdateContext context)
    {
        baseBoloSubject.UpdateFromDto(boloSubject, context);
    }

    /// <summary>
    /// Stops at the first matching subject; with no subjects, Any returns false.
    /// </summary>
    public bool MatchesFilter(BoloFilter filter)
    {
        return ValuesInternal.Any(x => x.MatchesFilter(filter));
    }
}
