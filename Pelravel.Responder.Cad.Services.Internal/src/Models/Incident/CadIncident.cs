/*
 * Holds the live state of one incident and rebuilds it from one of two server payload shapes: a
 * full detail or a lighter summary. PopulateFromDto prefers the detail; the summary path clears
 * every collection that only a detail carries. Comments, premise hazards and previous incidents
 * arrive separately through the Load methods. Local edits change child objects through an
 * ICadUpdateContext and then call FireContentsChanged. Public getters read under the base Lock,
 * while methods that take an update context or end in Unsafe do not lock on their own. The
 * previous-incident flag decides which fields Depopulate keeps.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Internal.Dtos;
using Pelravel.Responder.Cad.Services.Internal.Models.Hazards;
using Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;
using Pelravel.Responder.Cad.Services.Internal.Models.UnitLists;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Hazards;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Cad.Services.UnitLocations;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

/// <summary>
/// Keyed by the incident id string, with AnnotatedIncident as the payload type that the base class
/// passes to PopulateFromDto and the Present and Remove hooks.
/// </summary>
public class CadIncident : CadSummarisedEntityBase<string, AnnotatedIncident>, ICadIncidentInternal
{
    /// <summary>
    /// Child models are created once in the constructor with this incident as owner, so later
    /// populates update them in place instead of replacing them.
    /// </summary>
    private readonly CadIncidentAssignedUnits _assignedUnits;
    private readonly CadIncidentInvolvedPeople _involvedPeople;
    private readonly CadIncidentInvolvedVehicles _involvedVehicles;
    private readonly CadIncidentComments _dispatchComments;
    private readonly CadIncidentPreviousIncidents _previousIncidents;
    private readonly CadIncidentDispositions _dispositions;
    private readonly CadPremiseHazards _premiseHazard;
    private readonly IPendingIncidentTransactionsInternal _transactions;
    private readonly ICadIncidentPermissions _permissions;

    /// <summary>
    /// Stays None until a caller sets Relationship; IsMyCurrent, IsMyStacked, IsMyIncident and
    /// BelongsToCurrentUnitUnsafe all derive from it.
    /// </summary>
    private CadIncidentRelationship _relationship = CadIncidentRelationship.None;
    private string? _incidentNumber;
    private IReadOnlyCollection<string>? _reportNumbers;
    private readonly CadIncidentPriority _priority;
    private DateTimeOffset? _whenStatusDeclared;
    private CadIncidentNature? _nature;
    private CadIncidentLocation? _location;
    private IIconDefinition? _icon;
    /// <summary>
    /// Agency and status are Lazy so that the code table lookup waits until the first read; each
    /// populate replaces the Lazy, so a later read resolves the newest key.
    /// </summary>
    private Lazy<Code?>? _agency;
    private Lazy<Code?>? _status;
    /// <summary>
    /// Only the detail payload supplies this key; the summary path and Depopulate set it back to
    /// null.
    /// </summary>
    private string? _currentIrfKey;
    private DateTimeOffset? _created;
    private CadIncidentKey? _incidentDispatchKey;
    /// <summary>
    /// When true, Depopulate keeps the number, creation time, nature, location and dispositions
    /// that UpdateFromPreviousIncident filled in.
    /// </summary>
    private bool _isPreviousIncident;

    public CadIncident(
        string key,
        ICadContextInternal context)
        : base(key, context)
    {
        // Each child receives the context and this owner; argument order differs between children
        // and follows each constructor's own signature.
        _assignedUnits = new CadIncidentAssignedUnits(context, this);
        _involvedPeople = new CadIncidentInvolvedPeople(this, context);
        _involvedVehicles = new CadIncidentInvolvedVehicles(this, context);
        _premiseHazard = new CadPremiseHazards(this);
        _dispatchComments = new CadIncidentComments(this, context);
        _transactions = new PendingIncidentTransactionsInternal(context, this);
        _previousIncidents = new CadIncidentPreviousIncidents(this, context);
        _dispositions = new CadIncidentDispositions(context, this);
        _priority = new CadIncidentPriority(this, context);
        _permissions = new CadIncidentPermissions(context.FeatureService, this);
    }

    public string IncidentId => Key;

    public override object SubscriptionKey => Key;

    /// <summary>
    /// Active means the base reports some payload present; after Depopulate this turns false.
    /// </summary>
    public bool IsActive => !IsEmpty;

    public bool IsSubscribedOrCurrent
        => SubscriptionState == SubscriptionState.Subscribed
           || Relationship == CadIncidentRelationship.MyCurrent;

    public string? IncidentNumber
    {
        get
        {
            lock (Lock)
            {
                return _incidentNumber;
            }
        }
    }

    public IReadOnlyCollection<string>? ReportNumbers
    {
        get
        {
            lock (Lock)
            {
                return _reportNumbers;
            }
        }
    }

    public DateTimeOffset? Created
    {
        get
        {
            lock (Lock)
            {
                return _created;
            }
        }
    }

    public ICadIncidentPriority Priority
    {
        get
        {
            lock (Lock)
            {
                return _priority;
            }
        }
    }

    /// <summary>
    /// The first read runs the code table lookup while Lock is held, and later reads reuse the
    /// cached result until the next populate replaces the Lazy.
    /// </summary>
    public Code? Status
    {
        get
        {
            lock (Lock)
            {
                return _status?.Value;
            }
        }
    }

    public DateTimeOffset? WhenStatusDeclared
    {
        get
        {
            lock (Lock)
            {
                return _whenStatusDeclared;
            }
        }
    }

    public ICadPremiseHazards Hazards
    {
        get
        {
            lock (Lock)
            {
                return _premiseHazard;
            }
        }
    }

    public bool IsMyCurrent => Relationship == CadIncidentRelationship.MyCurrent;

    public bool IsMyStacked => Relationship == CadIncidentRelationship.MyStacked;

    public bool IsMyIncident
        => Relationship is CadIncidentRelationship.MyCurrent or CadIncidentRelationship.MyStacked;

    public bool IsPreviousIncident
    {
        get
        {
            lock (Lock)
            {
                return _isPreviousIncident;
            }
        }
        set
        {
            // The change is recorded only when the value differs, so assigning the current value
            // does not mark the update as changed.
            UpdateAndFireIfChanged(
                updateContext =>
                {
                    if (_isPreviousIncident != value)
                    {
                        _isPreviousIncident = value;
                        updateContext.RecordChange();
                    }
                });
        }
    }

    public CadIncidentRelationship Relationship
    {
        get
        {
            lock (Lock)
            {
                return _relationship;
            }
        }
        set
        {
            // Besides recording the change, the assigned units are told whether this is now the
            // unit's current incident; this happens only on an actual change.
            UpdateAndFireIfChanged(
                updateContext =>
                    {
                        if (_relationship != value)
                        {
                            _relationship = value;
                            updateContext.RecordChange();
                            _assignedUnits.UpdateIsCurrentIncident(IsMyCurrent, updateContext);
                        }
                    });
        }
    }

    public ICadIncidentKey? IncidentDispatchKey
    {
        get
        {
            lock (Lock)
            {
                return _incidentDispatchKey;
            }
        }
    }

    public ICadIncidentNature? Nature
    {
        get
        {
            lock (Lock)
            {
                return _nature;
            }
        }
    }

    public ICadIncidentLocation? Location
    {
        get
        {
            lock (Lock)
            {
                return _location;
            }
        }
    }

    /// <summary>
    /// Falls back to the shared default icon until an incident icon has arrived, and again after
    /// Depopulate clears it.
    /// </summary>
    public IIconDefinition Icon
    {
        get
        {
            lock (Lock)
            {
                return _icon ?? CadIncidentExtensions.DefaultIcon;
            }
        }
    }

    public Code? Beat
    {
        get
        {
            lock (Lock)
            {
                return _location?.Jurisdiction?.Beat;
            }
        }
    }

    public Code? Area
    {
        get
        {
            lock (Lock)
            {
                return _location?.Jurisdiction?.Area;
            }
        }
    }

    public Code? Agency
    {
        get
        {
            lock (Lock)
            {
                return _agency?.Value;
            }
        }
    }

    /// <summary>
    /// Compares the resolved agency code id with the unit's agency key; while the agency is unknown
    /// the left side is null.
    /// </summary>
    public bool IsInMyAgency => Agency?.Id == Context.CadIdentityService.GetUnitAgencyKey();

    /// <summary>
    /// Looks up the IRF whose ExternalId equals the stored key in the provisioned list; yields null
    /// when provisioning is absent or nothing matches.
    /// </summary>
    public IRFV2? CurrentIrf
    {
        get
        {
            lock (Lock)
            {
                return Context.ProvisioningService.Provisioning?
                    .AllIRFs.FirstOrDefault(x => x.ExternalId == _currentIrfKey);
            }
        }
    }

    public ICadIncidentAssignedUnits AssignedUnits
    {
        get
        {
            lock (Lock)
            {
                return _assignedUnits;
            }
        }
    }

    public ICadIncidentComments Comments
    {
        get
        {
            lock (Lock)
            {
                return _dispatchComments;
            }
        }
    }

    /// <summary>
    /// Exposes the concrete comments type for internal callers that need more than the public
    /// interface.
    /// </summary>
    public CadIncidentComments CommentsInternal
    {
        get
        {
            lock (Lock)
            {
                return _dispatchComments;
            }
        }
    }

    public ICadIncidentPreviousIncidents PreviousIncidents
    {
        get
        {
            lock (Lock)
            {
                return _previousIncidents;
            }
        }
    }

    public ICadIncidentDispositions Dispositions
    {
        get
        {
            lock (Lock)
            {
                return _dispositions;
            }
        }
    }

    /// <summary>
    /// These children are readonly fields set in the constructor, so they are returned without
    /// taking Lock.
    /// </summary>
    public ICadIncidentInvolvedPeople InvolvedPeople => _involvedPeople;

    public ICadIncidentInvolvedVehicles InvolvedVehicles => _involvedVehicles;

    public ICadIncidentPermissions Permissions => _permissions;

    /// <summary>
    /// Snapshots priority, nature id and modifying circumstance id under Lock;
    /// UpdateFromIncidentEditDto applies the same three fields back.
    /// </summary>
    public IncidentTypeUpdate ToIncidentEditDto()
    {
        lock (Lock)
        {
            return new IncidentTypeUpdate
                {
                    Priority = _priority?.Value,
                    NatureKey = _nature?.Nature?.Id,
                    ModifyingCircumstanceKey = _nature?.ModifyingCircumstance?.Id
                };
        }
    }

    public IPendingIncidentTransactions Transactions => _transactions;

    /// <summary>
    /// Requires a location from an earlier populate; before one exists, the dereference of
    /// _location throws.
    /// </summary>
    public void UpdateFromAddressEditDto(Address dto, ICadUpdateContext updateContext)
    {
        _location!.UpdateFromAddressDto(dto, updateContext);

        FireContentsChanged(updateContext);
    }

    /// <summary>
    /// isLocalModified defaults to true for user edits; callers replaying server data can pass
    /// false.
    /// </summary>
    public void AddOrUpdateVehicle(InvolvedVehicle vehicle, ICadUpdateContext context, bool isLocalModified = true)
    {
        _involvedVehicles.UpdateFromEdit(vehicle, context, isLocalModified);

        FireContentsChanged(context);
    }

    public bool RemoveVehicle(ICadIncidentInvolvedVehicle vehicle, ICadUpdateContext updateContext)
        => RemoveVehicle(vehicle.Key, updateContext);

    /// <summary>
    /// Fires a contents change only when a vehicle with that key was actually removed, and returns
    /// that outcome to the caller.
    /// </summary>
    public bool RemoveVehicle(string key, ICadUpdateContext updateContext)
    {
        var result = _involvedVehicles.Remove(key, updateContext);

        if (result)
        {
            FireContentsChanged(updateContext);
        }

        return result;
    }

    public void AddOrUpdatePerson(Subject subject, ICadUpdateContext updateContext, bool isLocalModified = true)
    {
        _involvedPeople.UpdateFromEdit(subject, updateContext, isLocalModified);

        FireContentsChanged(updateContext);
    }

    public bool RemovePerson(ICadIncidentInvolvedPerson person, ICadUpdateContext updateContext)
        => RemovePerson(person.Key, updateContext);

    /// <summary>
    /// Same pattern as RemoveVehicle: a missing key returns false and fires nothing.
    /// </summary>
    public bool RemovePerson(string key, ICadUpdateContext updateContext)
    {
        var result = _involvedPeople.Remove(key, updateContext);

        if (result)
        {
            FireContentsChanged(updateContext);
        }

        return result;
    }

    /// <summary>
    /// When both shapes are present the detail wins and the summary is ignored; when neither is
    /// present nothing changes.
    /// </summary>
    protected override void PopulateFromDto(
        AnnotatedIncident annotatedDetailsDto,
        ICadUpdateContext updateContext)
    {
        if (annotatedDetailsDto.Dto.IncidentDetail != null)
        {
            PopulateFromDetails(annotatedDetailsDto.Dto.IncidentDetail, annotatedDetailsDto.Dto.IncidentIcon,
                                updateContext);

            return;
        }

        if (annotatedDetailsDto.Dto.IncidentSummary != null)
        {
            PopulateFromSummary(annotatedDetailsDto.Dto.IncidentSummary, annotatedDetailsDto.Dto.IncidentIcon,
                                updateContext);
        }
    }

    /// <summary>
    /// The summary carries headline fields and assigned units only, so every detail-only collection
    /// is emptied rather than left stale.
    /// </summary>
    private void PopulateFromSummary(
        IncidentSummary summaryDto,
        IncidentIcon? incidentIcon,
        ICadUpdateContext updateContext)
    {
        _incidentNumber = summaryDto.IncidentHandle.Alias;
        _incidentDispatchKey = new CadIncidentKey(summaryDto.IncidentHandle.Key, summaryDto.IncidentHandle.DispatchKey);
        _reportNumbers = summaryDto.ReportNumbers?.Select(x => x.Alias).ToList();
        _created = summaryDto.WhenCreated;
        // The closure captures this summary, so the status lookup uses the key from this update
        // even when it runs later.
        _status = new Lazy<Code?>(() => CodedValueSource.GetIncidentStatus(summaryDto.StatusKey));
        // A summary has no IRF key, so any key from an earlier detail is dropped.
        _currentIrfKey = null;
        _whenStatusDeclared = summaryDto.WhenStatusDeclared;

        UpdateNature(summaryDto.Nature, updateContext);

        UpdateLocation(summaryDto.Location, updateContext);

        _agency = new Lazy<Code?>(() => CodedValueSource.GetTrustedAgenciesCodeTable()?.GetCodeById(summaryDto.AgencyKey));
        
        // Priority is resolved together with the agency key, so both must come from the same
        // payload.
        _priority.UpdatePriority(updateContext, summaryDto.AgencyKey, summaryDto.Priority);

        _involvedPeople.Clear(updateContext);

        _involvedVehicles.Clear(updateContext);

        // The transactions are told that a summary arrived, using the report-number notification
        // rather than the full incident one.
        _transactions.NotifyGenerateReportNumberUpdateReceived(updateContext);

        // The icon is replaced only when one was sent; a missing icon keeps the previous one.
        UpdateIconUnsafe(incidentIcon);

        _dispositions.Clear(updateContext);

        _dispatchComments.Clear(updateContext);

        _premiseHazard.RemoveDetails(updateContext);

        _assignedUnits.UpdateFromSummary(summaryDto, updateContext);

        _previousIncidents.Clear(updateContext);
    }

    /// <summary>
    /// Unlike the summary path, this leaves comments, premise hazards and previous incidents
    /// untouched, because those arrive through the separate Load methods.
    /// </summary>
    private void PopulateFromDetails(
        SingleDispatchIncident detailsDto,
        IncidentIcon? incidentIcon,
        ICadUpdateContext updateContext)
    {
        var dispatch = detailsDto.Dispatch;

        _incidentNumber = detailsDto.Alias;
        _incidentDispatchKey = new CadIncidentKey(detailsDto.Key, dispatch.Key);
        _reportNumbers = dispatch.ReportNumbers?.Select(x => x.Alias).ToList();
        _created = detailsDto.WhenCreated;
        _status = new Lazy<Code?>(() => CodedValueSource.GetIncidentStatus(dispatch.StatusKey));
        _currentIrfKey = dispatch.CurrentIRFKey;
        _whenStatusDeclared = dispatch.WhenStatusDeclared;

        UpdateNature(dispatch.Nature, updateContext);

        UpdateLocation(dispatch.Location, updateContext);

        _agency = new Lazy<Code?>(
            () => CodedValueSource.GetTrustedAgenciesCodeTable()?.GetCodeById(detailsDto.Dispatch.AgencyKey));
        _priority.UpdatePriority(updateContext, detailsDto.Dispatch.AgencyKey, dispatch.Priority);

        _involvedPeople.UpdateFromDtos(detailsDto.Subjects, updateContext);

        _involvedVehicles.UpdateFromDtos(detailsDto.Vehicles, updateContext);

        // Lets pending transactions react to the fresh incident data.
        _transactions.NotifyIncidentUpdateReceived(updateContext);

        _dispositions.UpdateFromDto(detailsDto.Dispatch.Dispositions, updateContext);

        UpdateIconUnsafe(incidentIcon);

        _assignedUnits.UpdateFromDetails(detailsDto.Dispatch, updateContext);
    }

    /// <summary>
    /// Public entry point that wraps the private overload in an Update so that it runs with an
    /// update context.
    /// </summary>
    public void UpdateFromPreviousIncident(PreviousIncident dto)
    {
        Update(context => UpdateFromPreviousIncident(dto, context));
    }

    private void UpdateFromPreviousIncident(PreviousIncident dto, ICadUpdateContext updateContext)
    {
        // Set directly, without RecordChange, so that a later Depopulate keeps the fields filled
        // in below.
        _isPreviousIncident = true;

        UpdateNature(dto.Nature, updateContext);
        UpdateLocation(dto.Location, updateContext);
        _dispositions.UpdateFromDto(dto.Dispositions, updateContext);

        _incidentNumber = dto.IncidentHandle.Alias;
        _created = dto.WhenCreated;
    }

    /// <summary>
    /// Goes through the property setter so that clearing the flag records a change and fires.
    /// </summary>
    public void RemoveAsPreviousIncident()
    {
        IsPreviousIncident = false;
    }

    /// <summary>
    /// The caller must already be inside an update; a null icon keeps the current one.
    /// </summary>
    private void UpdateIconUnsafe(IncidentIcon? incidentIcon)
    {
        if (incidentIcon != null)
        {
            _icon = IconDefinition.FromIncidentIcon(incidentIcon);
        }
    }

    /// <summary>
    /// Uses the current Agency id for priority, so the agency must have been populated first; a
    /// nature object is created if none exists yet.
    /// </summary>
    public void UpdateFromIncidentEditDto(IncidentTypeUpdate editDto, ICadUpdateContext updateContext)
    {
        _priority.UpdatePriority(updateContext, Agency!.Id, editDto.Priority);

        _nature ??= new CadIncidentNature(this, Context);

        _nature.UpdateNature(CodedValueSource.GetIncidentNature(editDto.NatureKey));

        _nature.UpdateModifyingCircumstance(CodedValueSource.GetIncidentNatureModifyingCircumstance(editDto.ModifyingCircumstanceKey));

        FireContentsChanged(updateContext);
    }

    /// <summary>
    /// The base class uses these two checks to decide which shape a stored payload still holds.
    /// </summary>
    protected override bool SummaryPresentUnsafe(AnnotatedIncident? dto) => dto?.Dto?.IncidentSummary != null;

    protected override bool DetailsPresentUnsafe(AnnotatedIncident? dto) => dto?.Dto?.IncidentDetail != null;

    /// <summary>
    /// Clears only the summary slot so that the rest of the stored payload, including any detail,
    /// survives.
    /// </summary>
    protected override void RemoveSummaryFromDtoUnsafe(AnnotatedIncident dto, ICadUpdateContext updateContext)
    {
        if (dto.Dto != null)
        {
            dto.Dto.IncidentSummary = null;
        }
    }

    protected override void RemoveDetailsFromDtoUnsafe(AnnotatedIncident dto, ICadUpdateContext updateContext)
    {
        if (dto.Dto != null)
        {
            dto.Dto.IncidentDetail = null;
        }
    }

    /// <summary>
    /// Runs when the payload is gone; a previous incident keeps its headline fields, while
    /// everything else resets.
    /// </summary>
    protected override void Depopulate(ICadUpdateContext updateContext)
    {
        if (!_isPreviousIncident)
        {
            _incidentNumber = null;
            _created = null;
            _nature = null;
            _location = null;
            _dispositions.Clear(updateContext);
        }

        // An empty list rather than null, so ReportNumbers reads as empty and ContainsText skips
        // it cleanly.
        _reportNumbers = new List<string>();
        _priority.Reset(updateContext);
        _status = null;
        _currentIrfKey = null;
        _whenStatusDeclared = null;
        _icon = null;
        _involvedPeople.Clear(updateContext);
        _involvedVehicles.Clear(updateContext);
        _transactions.Reset(updateContext);
        _dispatchComments.Clear(updateContext);
        _premiseHazard.RemoveDetails(updateContext);
        _assignedUnits.Depopulate(updateContext);
        // Previous incidents are depopulated here, whereas the summary path only clears them.
        _previousIncidents.Depopulate(updateContext);
    }

    /// <summary>
    /// Ties the base ownership check to the relationship: current or stacked incidents belong to
    /// this unit.
    /// </summary>
    protected override bool BelongsToCurrentUnitUnsafe() => IsMyIncident;

    public void LoadPremiseHazardsFromDto(SavedPremiseHazards savedPremiseHazards)
    {
        Update(context => LoadPremiseHazardsFromDto(savedPremiseHazards, context));
    }

    public void LoadCommentsFromDto(
        string? etag,
        ICollection<IncidentComment> comments)
    {
        Update(context => LoadCommentsFromDto(etag, comments, context));
    }

    public void LoadPreviousIncidentsFromDto(SavedPreviousIncidents savedPreviousIncidents)
    {
        Update(context => LoadPreviousIncidentsFromDto(savedPreviousIncidents, context));
    }

    private void LoadPremiseHazardsFromDto(
        SavedPremiseHazards savedPremiseHazards,
        ICadUpdateContext updateContext)
    {
        _premiseHazard.UpdateFromDto(savedPremiseHazards, updateContext);
    }

    private void LoadPreviousIncidentsFromDto(
        SavedPreviousIncidents savedPreviousIncidents,
        ICadUpdateContext updateContext)
    {
        _previousIncidents.UpdateFromDtos(savedPreviousIncidents.Etag, savedPreviousIncidents.PreviousIncidents, updateContext);
    }

    private void LoadCommentsFromDto(
        string? etag,
        ICollection<IncidentComment> comments,
        ICadUpdateContext updateContext)
    {
        // Comments are stored first, so pending comment transactions that are notified next see
        // the new list.
        _dispatchComments.UpdateFromDtos(etag, comments, updateContext);

        _transactions.NotifyCommentUpdateReceived(updateContext);
    }

    private void UpdateNature(
        Nature dispatchNature,
        ICadUpdateContext updateContext)
    {
        // Created on first use and then updated in place, so holders of the old reference keep
        // seeing current values.
        _nature ??= new CadIncidentNature(this, Context);

        _nature.UpdateFromDto(dispatchNature, updateContext);
    }

    private void UpdateLocation(
        Location location,
        ICadUpdateContext updateContext)
    {
        // The first location is built from the payload in its constructor; later payloads update
        // the same object.
        if (_location == null)
        {
            _location = new CadIncidentLocation(this, location, updateContext, Context);
        }
        else
        {
            _location.UpdateFromDto(location, updateContext);
        }
    }

    public bool ContainsText(string textFilter)
    {
        // Checks in order, stopping at the first match: report numbers, then number, priority,
        // status, beat and area, then location, nature and assigned units. For example, the filter
        // "0012" matches an incident numbered "INC-0012" at the second check.
        lock (Lock)
        {
            return
                // The entire list of report numbers is a single filterable item
                _reportNumbers?.Any(x => x.ContainsFilterText(textFilter)) == true ||
                FilterUtil.ContainsAnyFilterText(
                    textFilter,
                    new[]
                        {
                            _incidentNumber, _priority.Value, _status?.Value.DisplayString(), Beat?.DisplayString(),
                            Area?.DisplayString()
                        }) ||
                _location?.ContainsText(textFilter) == true ||
                _nature?.ContainsText(textFilter) == true ||
                _assignedUnits?.ContainsText(textFilter) == true;
        }
    }
}
