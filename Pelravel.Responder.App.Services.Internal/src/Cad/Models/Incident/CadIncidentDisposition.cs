/*
 * One disposition entered on an incident: its key, the disposition code resolved from the
 * disposition code table, the comment, the unit that entered it and when.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentDisposition : BaseIncidentSubModel, ICadIncidentDisposition
{
    private readonly ICadContextInternal _context;
    /// <summary>
    /// The constructor assigns this through UpdateFromDto, so it is set before any getter can run.
    /// </summary>
    private Disposition _dto = null!;
    /// <summary>
    /// Replaced on every update, and the lookup runs only when DispositionCode is first read. It
    /// yields null when the disposition code table is unavailable, because the table is reached
    /// through a null-conditional call.
    /// </summary>
    private Lazy<Code?> _dispositionCode = null!;

    public CadIncidentDisposition(ICadIncidentInternal parent, Disposition dto, ICadContextInternal context,
        ICadUpdateContext updateContext)
        : base(parent)
    {
        _context = context;
        // Id comes from the first DTO only, because UpdateFromDto never writes it.
        Id = dto.Key;
        UpdateFromDto(dto, updateContext);
    }

    public void UpdateFromDto(Disposition dto, ICadUpdateContext updateContext)
    {
        _dto = dto;
        // The lambda captures the dto parameter rather than _dto, so it resolves the key of this
        // DTO even if a later update replaces the field.
        _dispositionCode = new Lazy<Code?>(() =>
            _context.CodedValueSource.GetDispositionCodeTable()?.GetCodeWithLoadingFallbacks(dto.CadDispositionKey));
    }

    public string Id { get; }

    public string DispositionKey => Read(() => _dto.CadDispositionKey);

    /// <summary>
    /// Can return null despite its declared type, since the Lazy holds a Code?.
    /// </summary>
    public Code DispositionCode => Read(() => _dispositionCode.Value);

    public string Comment => Read(() => _dto.Comment);

    public DateTimeOffset? WhenCadDispositionEntered => Read(() => _dto.WhenCadDispositionEntered);

    public string UnitCallSign => Read(() => _dto.UnitHandle?.CallSign);

    /// <summary>
    /// Reading DispositionCode here runs its lookup if nothing has read it yet. Each property takes
    /// Lock on its own.
    /// </summary>
    public bool ContainsText(string textFilter) =>
        FilterUtil.ContainsAnyFilterText(textFilter, DispositionCode?.DisplayValue, Comment, UnitCallSign);

    /// <summary>
    /// Runs the delegate while holding the base's Lock, so a read does not interleave with code
    /// that holds the same lock.
    /// </summary>
    private T Read<T>(Func<T> read)
    {
        using (Lock.EnterScope())
        {
            return read();
        }
    }
}
