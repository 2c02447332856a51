/*
 * Holds one involved vehicle of an incident, built from a streamed or locally edited
 * InvolvedVehicle DTO. Each update replaces every field from the DTO: plain text is copied, the
 * expiration is parsed, and coded keys are wrapped in lazies that resolve through the context's
 * coded value source on first read. All getters read under the base Lock, so a lazy lookup runs
 * inside it. The local-modified flag records whether the last update came from an edit, and entity
 * data is delegated to a converter created once for this instance.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Models.MasterEntityConverter;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Date;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentInvolvedVehicle : BaseIncidentSubModel, ICadIncidentInvolvedVehicle
{
    private readonly ICadContextInternal _context;
    private readonly ICadMasterEntityConverter _masterEntityConverter;
    /// <summary>
    /// Fixed from the first DTO; later updates never change it.
    /// </summary>
    private readonly string _key;
    private string? _licensePlate;
    private string? _licenseState;
    private YearMonth? _licenseExpirationDate;
    private int? _year;
    private string? _makeAlias;
    private string? _modelAlias;
    private string? _vin;
    private string? _owner;
    private string? _comment;

    /// <summary>
    /// Recreated on every update so codes resolve against the latest DTO; a lookup runs only when
    /// its property is first read, then stays cached until the next update.
    /// </summary>
    private Lazy<Code?>? _licenseType;
    private Lazy<Code?>? _make;
    private Lazy<Code?>? _model;
    private Lazy<Code?>? _primaryColor;
    private Lazy<Code?>? _secondaryColor;
    private Lazy<Code?>? _style;
    private Lazy<IReadOnlyCollection<Code>>? _roles;
    private Lazy<Code?>? _licenseStateCode;

    private bool _isLocalModifiedAdd;

    private InvolvedVehicle? _dto;

    public CadIncidentInvolvedVehicle(
        ICadContextInternal context,
        InvolvedVehicle dto,
        ICadUpdateContext updateContext,
        ICadIncidentInternal incident,
        bool isLocalModified = false
    )
        : base(incident)
    {
        _context = context;
        _key = dto.Key;

        // Obtained once per vehicle and given this instance; GetEntityData and GetMasterEntity
        // delegate to it.
        _masterEntityConverter = context.MasterEntityConverterFactory.GetConverter(this);

        UpdateFromDto(dto, updateContext, isLocalModified);
    }

    public void UpdateFromDto(InvolvedVehicle dto, ICadUpdateContext updateContext, bool isLocalModified = false)
    {
        _dto = dto;

        Vehicle vehicle = dto.Vehicle;

        // Each lookup closes over this update's vehicle rather than the _dto field.
        _licenseStateCode = new Lazy<Code?>(() => _context.CodedValueSource.GetVehicleLicenseState(
            vehicle.LicenseStateKey
        ));
        _licenseType = new Lazy<Code?>(() => _context.CodedValueSource.GetVehicleLicenseType(vehicle.LicenseTypeKey));
        // Make and model try the alias first and fall back to the key: if MakeAlias matches
        // nothing but MakeKey is known, the key's code is used, and if neither matches, the result
        // is null.
        _make = new Lazy<Code?>(() =>
            _context.CodedValueSource.GetVehicleMake(vehicle.MakeAlias)
            ?? _context.CodedValueSource.GetVehicleMake(vehicle.MakeKey)
        );
        _model = new Lazy<Code?>(() =>
            _context.CodedValueSource.GetVehicleModel(vehicle.ModelAlias)
            ?? _context.CodedValueSource.GetVehicleModel(vehicle.ModelKey)
        );
        _primaryColor = new Lazy<Code?>(() => _context.CodedValueSource.GetVehicleColor(vehicle.PrimaryColorKey));
        _secondaryColor = new Lazy<Code?>(() => _context.CodedValueSource.GetVehicleColor(vehicle.SecondaryColorKey));
        _style = new Lazy<Code?>(() => _context.CodedValueSource.GetVehicleStyle(vehicle.StyleKey));

        _licensePlate = vehicle.LicensePlate;
        _licenseState = vehicle.LicenseState;
        // A value that YearMonth.TryParse rejects leaves the expiration null instead of failing
        // the update.
        _licenseExpirationDate = YearMonth.TryParse(vehicle.LicenseExpiration, out var yearMonth) ? yearMonth : null;
        _year = vehicle.Year;
        _makeAlias = vehicle.MakeAlias;
        _modelAlias = vehicle.ModelAlias;
        _vin = vehicle.Vin;
        _owner = vehicle.Owner;
        _comment = vehicle.Comment;

        // Unlike the other codes, ToList runs here, so every role key is looked up during the
        // update and the lazy only wraps the finished list. Null RoleKeys yield an empty list, so
        // Roles is never null once constructed.
        _roles =
            dto.RoleKeys != null
                ? new Lazy<IReadOnlyCollection<Code>>(
                    dto.RoleKeys.Select(_context.CodedValueSource.GetVehicleRole)
                        .ToList()
                )
                : new Lazy<IReadOnlyCollection<Code>>([]);

        // Every update overwrites the flag. UpdateFromDto defaults to false and the edit path to
        // true, so a vehicle edited locally (true) is reset to false by the next streamed update
        // for the same key.
        _isLocalModifiedAdd = isLocalModified;
    }

    public void UpdateFromVehicleEditDto(InvolvedVehicle involvedVehicle, ICadUpdateContext updateContext, bool isLocalModified = true)
    {
        UpdateFromDto(involvedVehicle, updateContext, isLocalModified);
    }

    public InvolvedVehicle GetDto()
    {
        // _dto is set by the constructor's first update, so the null-forgiving return holds for
        // any constructed vehicle.
        using var _ = Lock.EnterScope();

        return _dto!;
    }

    public string Key => _key;

    public bool IsLocalModified
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _isLocalModifiedAdd;
        }
    }

    public string? LicensePlate
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _licensePlate;
        }
    }

    public string? LicenseState
    {
        get
        {
            using var _ = Lock.EnterScope();

            // Free text from the DTO wins; only when it is null is the license state code resolved
            // and its display value returned.
            return _licenseState ?? _licenseStateCode?.Value?.DisplayValue;
        }
    }

    public YearMonth? LicenseExpirationDate
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _licenseExpirationDate;
        }
    }

    public int? Year
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _year;
        }
    }

    public string? MakeAlias
    {
        get
        {
            using var _ = Lock.EnterScope();

            // Returns the alias text when present; otherwise it resolves the make code (alias
            // lookup, then key) and returns its display value, or null.
            return _makeAlias ?? _make?.Value?.DisplayValue;
        }
    }

    public string? ModelAlias
    {
        get
        {
            using var _ = Lock.EnterScope();

            // Same rule as MakeAlias, using the model alias and the model code.
            return _modelAlias ?? _model?.Value?.DisplayValue;
        }
    }

    public string? Vin
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _vin;
        }
    }

    public string? Owner
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _owner;
        }
    }

    public string? Comment
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _comment;
        }
    }

    public Code? LicenseType
    {
        get
        {
            using var _ = Lock.EnterScope();

            // Reading Value here resolves the license type on first access, while the Lock is
            // held.
            return _licenseType?.Value;
        }
    }

    public Code? LicenseStateCode
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _licenseStateCode?.Value;
        }
    }

    public Code? Make
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _make?.Value;
        }
    }

    public Code? Model
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _model?.Value;
        }
    }

    public Code? PrimaryColor
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _primaryColor?.Value;
        }
    }

    public Code? SecondaryColor
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _secondaryColor?.Value;
        }
    }

    public Code? Style
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _style?.Value;
        }
    }

    public IReadOnlyCollection<Code>? Roles
    {
        get
        {
            using var _ = Lock.EnterScope();

            return _roles?.Value;
        }
    }

    public IEntityData GetEntityData() => _masterEntityConverter.GetEntityData();

    public MasterEntity? GetMasterEntity() => _masterEntityConverter.GetMasterEntity();
}
