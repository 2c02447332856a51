/*
 * Free-form subject with a title and a description. Its label is the title, or a resource string
 * when the title is blank. Text search looks only at the title and the description.
 */
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.Services.Bolo.Properties;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using BoloGeneralSubjectDto = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.BoloGeneralSubject;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Models;

public class BoloGeneralSubject(string id, IBoloInternal rootModel, IEvidenceService evidenceService)
    : BaseBoloSubject(id, rootModel, evidenceService), IBoloGeneralSubject
{
    private string _title;
    private string _description;

    public override string Label
    {
        get
        {
            using var locked = Lock.EnterScope();
            return string.IsNullOrWhiteSpace(_title) ? Resources.Bolo_GeneralSubject : _title;
        }
    }

    public string Title
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _title;
        }
    }

    public string Description
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _description;
        }
    }

    /// <summary>
    /// The base update runs first. The cast then throws InvalidCastException if the DTO is a person
    /// or vehicle subject.
    /// </summary>
    public override void UpdateFromDto(BoloSubject boloSubject, IBoloUpdateContext context)
    {
        base.UpdateFromDto(boloSubject, context);
        
        var dto = (BoloGeneralSubjectDto) boloSubject;
        _title =  dto.Title;
        _description =  dto.Description;
    }
    
    /// <summary>
    /// Does not test filter.HasText itself; Bolo consults its subjects only when HasText is true.
    /// </summary>
    public override bool MatchesFilter(BoloFilter filter)
    {
        using var locked = Lock.EnterScope();

        return FilterUtil.ContainsAnyFilterText(filter.Text, _title,
            _description);
    }
}
