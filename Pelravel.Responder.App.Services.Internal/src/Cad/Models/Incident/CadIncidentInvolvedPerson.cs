/*
 * Holds one person involved in an incident, built from a streamed or locally edited Subject DTO.
 * Each update replaces every field from the DTO, as the involved vehicle does: plain text is read
 * from the stored DTO, coded keys resolve through the context's coded value source on first read,
 * and the person's addresses and ANIALI records are rebuilt. Getters read under the incident's
 * Lock. The local-modified flag records whether the last update came from an edit, and entity
 * data is delegated to a converter created once for this instance.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Models.MasterEntityConverter;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Extensions;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentInvolvedPerson : BaseIncidentSubModel, ICadIncidentInvolvedPerson
{
    private readonly ICadContextInternal _context;
    private readonly ICadMasterEntityConverter _masterEntityConverter;
    /// <summary>
    /// Created once in the constructor and refilled by each update.
    /// </summary>
    private readonly CadIncidentInvolvedPersonLocations _addresses;
    private Subject _dto = null!;
    /// <summary>
    /// Each update assigns a new list rather than changing this one.
    /// </summary>
    private List<ICadANIALI> _aniali = [];
    private Lazy<IReadOnlyCollection<Code>> _roles = null!;
    /// <summary>
    /// These are recreated on every update, so each lookup runs on first read against that update's
    /// Person.
    /// </summary>
    private Lazy<Code?> _race = null!, _gender = null!, _build = null!, _hairColor = null!, _eyeColor = null!;
    private Lazy<Code?> _driverLicenseStateCode = null!;
    private bool _isLocalModified;

    public CadIncidentInvolvedPerson(ICadContextInternal context, Subject dto, ICadUpdateContext updateContext,
        ICadIncidentInternal incident, bool isLocalModified = false)
        : base(incident)
    {
        // This must be set before UpdateFromDto runs, because that method reads the coded value
        // source from it.
        _context = context;
        Key = dto.Key;
        // This is created before the first UpdateFromDto call, which fills it. If the order were
        // reversed, that call would dereference a null field.
        _addresses = new CadIncidentInvolvedPersonLocations(this, incident);
        // The converter is requested once and is given this instance.
        _masterEntityConverter = context.MasterEntityConverterFactory.GetConverter(this);
        UpdateFromDto(dto, updateContext, isLocalModified);
    }

    public void UpdateFromDto(Subject dto, ICadUpdateContext updateContext, bool isLocalModified = false)
    {
        _dto = dto;
        // A missing Person becomes an empty one, so the lookups below get null keys instead of
        // throwing. The getters still read _dto.Person with null checks.
        Person person = dto.Person ?? new Person();
        var codes = _context.CodedValueSource;
        // A null RoleKey gives an empty list. For example, two role keys give two codes in the
        // same order.
        _roles = new Lazy<IReadOnlyCollection<Code>>(() => dto.RoleKey.ToNonNull().Select(codes.GetCadRole).ToList());
        _race = new Lazy<Code?>(() => codes.GetPersonRace(person.RaceKey));
        _gender = new Lazy<Code?>(() => codes.GetPersonGender(person.GenderKey));
        _build = new Lazy<Code?>(() => codes.GetPersonBuild(person.BuildKey));
        _hairColor = new Lazy<Code?>(() => codes.GetPersonHairColor(person.HairColorKey));
        _eyeColor = new Lazy<Code?>(() => codes.GetPersonEyeColor(person.EyeColorKey));
        _driverLicenseStateCode = new Lazy<Code?>(() => codes.GetVehicleLicenseState(person.DriverLicenseStateKey));
        // A missing address list is passed on as an empty one.
        _addresses.UpdateFromDtos(person.Address ?? [], updateContext, _context);
        _aniali = person.Aniali.ToNonNull().Select(x => (ICadANIALI)new CadANIALI(Incident, x, updateContext)).ToList();
        // The flag defaults to false, so an update that does not pass it clears the mark left by
        // an earlier edit.
        _isLocalModified = isLocalModified;
    }

    /// <summary>
    /// This differs from UpdateFromDto only in its default, which marks the person as locally
    /// modified.
    /// </summary>
    public void UpdateFromPersonEditDto(Subject subject, ICadUpdateContext updateContext, bool isLocalModified = true)
    {
        UpdateFromDto(subject, updateContext, isLocalModified);
    }

    public string Key { get; }

    public Subject GetDto() => Read(() => _dto);

    public bool IsLocalModified => Read(() => _isLocalModified);
    public IReadOnlyCollection<Code> Roles => Read(() => _roles.Value);
    public string ContactRequested => Read(() => _dto.ContactRequested?.ToString());
    public string FirstName => Read(() => _dto.Person?.FirstName);
    public string MiddleName => Read(() => _dto.Person?.MiddleName);
    public string LastName => Read(() => _dto.Person?.LastName);
    public string Suffix => Read(() => _dto.Person?.Suffix);
    public string FullName => Read(() => _dto.GetSubjectFullName());
    public string Phone => Read(() => _dto.Person?.Phone);
    /// <summary>
    /// The time part is dropped. For example, a value of 4 May 1990 at 13:00 gives 4 May 1990.
    /// </summary>
    public DateOnly? DateOfBirth => Read(() => _dto.Person?.DateOfBirth is { } date ? DateOnly.FromDateTime(date.Date) : (DateOnly?)null);
    public int? Age => Read(() => _dto.Person?.Age);
    public double? Height => Read(() => _dto.Person?.Height);
    public double? Weight => Read(() => _dto.Person?.Weight);
    public string DriverLicenseNumber => Read(() => _dto.Person?.DriverLicenseNumber);
    public string Comment => Read(() => _dto.Person?.Comment);
    /// <summary>
    /// The DTO's text wins, and only when it is null does the code lookup run to supply the display
    /// value.
    /// </summary>
    public string DriverLicenseState => Read(() => _dto.Person?.DriverLicenseState ?? _driverLicenseStateCode.Value?.DisplayValue);
    public Code DriverLicenseStateCode => Read(() => _driverLicenseStateCode.Value);
    public Code Race => Read(() => _race.Value);
    public Code Gender => Read(() => _gender.Value);
    public Code Build => Read(() => _build.Value);
    public Code HairColor => Read(() => _hairColor.Value);
    public Code EyeColor => Read(() => _eyeColor.Value);
    /// <summary>
    /// Not wrapped in Read, so this class's Lock is not taken here.
    /// </summary>
    public IReadOnlyCollection<ICadIncidentLocation> Address => _addresses.Values;
    /// <summary>
    /// Returns the stored list itself. A caller that keeps it still holds the previous list after
    /// the next update.
    /// </summary>
    public IReadOnlyCollection<ICadANIALI> ANIALI => Read(() => _aniali);

    /// <summary>
    /// Delegated to the converter without taking Lock.
    /// </summary>
    public IEntityData GetEntityData() => _masterEntityConverter.GetEntityData();

    public MasterEntity? GetMasterEntity() => _masterEntityConverter.GetMasterEntity();

    /// <summary>
    /// Every getter that goes through this helper reads under the incident's Lock.
    /// </summary>
    private T Read<T>(Func<T> read)
    {
        using (Lock.EnterScope())
        {
            return read();
        }
    }
}
