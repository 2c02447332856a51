/*
 * Holds one vehicle involved in an incident and rebuilds its state from an InvolvedVehicle DTO
 * each time the stream or a local edit delivers one. Plain text fields are copied at update time.
 * Code-table values such as make, model, colours, style, license type and state are looked up
 * through the context's CodedValueSource only when first read. Getters take the shared base-class
 * Lock, and several text getters fall back to a looked-up code's display value when the DTO text
 * is null. Entity data and master entity requests go to a converter chosen for this vehicle at
 * construction.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.MasterEntityConverter;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Date;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadIncidentInvolvedVehicle : BaseIncidentSubModel,
    ICadIncidentInvolvedVehicle,
    IEntitySource
{
    private readonly ICadContextInternal _context;
    private readonly ICadMasterEntityConverter _masterEntityConverter;

    /// <summary>
    /// Set once from the first DTO and never changed by later updates, which is why Key reads it
    /// without taking the lock.
    /// </summary>
    private readonly string _key;
    private string _licensePlate;
    private string _licenseState;
    private YearMonth? _licenseExpirationDate;
    private int? _year;
    private string _makeAlias;
    private string _modelAlias;
    private string _vin;
    private string _owner;
    private string _comment;
    
    /// <summary>
    /// Each Lazy is replaced on every update, so a lookup runs at most once per DTO and always
    /// against that DTO's keys.
    /// </summary>
    private Lazy<Code> _licenseType;
    private Lazy<Code> _make;
    private Lazy<Code> _model;
    private Lazy<Code> _primaryColor;
    private Lazy<Code> _secondaryColor;
    private Lazy<Code> _style;
    private Lazy<IReadOnlyCollection<Code>> _roles;
    private Lazy<Code> _licenseStateCode;

    /// <summary>
    /// True only when the latest update came from a local edit; a stream update resets it.
    /// </summary>
    private bool _isLocalModifiedAdd;

    public CadIncidentInvolvedVehicle(
        ICadContextInternal context,
        InvolvedVehicle dto,
        ICadUpdateContext updateContext,
        ICadIncidentInternal incident,
        bool isLocalModified = false)
        : base(incident)
    {
        _context = context;
        _key = dto.Key;
        // The converter is requested for this instance before UpdateFromDto runs, so it is in
        // place for any later GetEntityData or GetMasterEntity call.
        _masterEntityConverter = context.MasterEntityConverterFactory.GetConverter((ICadIncidentInvolvedVehicle)this);
        
        UpdateFromDto(dto, updateContext, isLocalModified);
    }
    
    private InvolvedVehicle _dto;

    public void UpdateFromDto(InvolvedVehicle dto, ICadUpdateContext updateContext, bool isLocalModified = false)
    {
        _dto = dto;
        var vehicle = dto.Vehicle;
        
        // Nothing is read from CodedValueSource here; each lambda runs on the first getter access
        // and resolves the keys of the vehicle captured from this DTO.
        _licenseStateCode = new Lazy<Code>(() => _context.CodedValueSource.GetVehicleLicenseState(vehicle.LicenseStateKey));
        _licenseType = new Lazy<Code>(() => _context.CodedValueSource.GetVehicleLicenseType(vehicle.LicenseTypeKey));
        _make = new Lazy<Code>(() => _context.CodedValueSource.GetVehicleMake(vehicle.MakeKey));
        _model = new Lazy<Code>(() => _context.CodedValueSource.GetVehicleModel(vehicle.ModelKey));
        _primaryColor = new Lazy<Code>(() => _context.CodedValueSource.GetVehicleColor(vehicle.PrimaryColorKey));
        _secondaryColor = new Lazy<Code>(() => _context.CodedValueSource.GetVehicleColor(vehicle.SecondaryColorKey));
        _style = new Lazy<Code>(() => _context.CodedValueSource.GetVehicleStyle(vehicle.StyleKey));
        
        _licensePlate = vehicle.LicensePlate;
        _licenseState = vehicle.LicenseState;
        // A value that YearMonth cannot parse is stored as null rather than failing the update.
        _licenseExpirationDate = YearMonth.TryParse(vehicle.LicenseExpiration, out var expirationDate)
            ? expirationDate
            : null;
        _year = vehicle.Year;
        _makeAlias = vehicle.MakeAlias;
        _modelAlias = vehicle.ModelAlias;
        _vin = vehicle.Vin;
        _owner = vehicle.Owner;
        _comment = vehicle.Comment;

        // Unlike the other codes, roles are resolved right away: the list is built here and
        // wrapped in an already-evaluated Lazy. For example, two role keys cause two lookups now
        // and give a two-item Roles, while null RoleKeys gives an empty collection, never null.
        _roles = dto.RoleKeys != null
            ? new Lazy<IReadOnlyCollection<Code>>(dto.RoleKeys.Select(_context.CodedValueSource.GetVehicleRole).ToList())
            : new Lazy<IReadOnlyCollection<Code>>(new List<Code>());
        
        // The stream path passes false, so a server update clears a flag that an earlier local
        // edit set.
        _isLocalModifiedAdd = isLocalModified;
    }
    
    /// <summary>
    /// Behaves like UpdateFromDto but defaults to marking the vehicle as locally modified, which is
    /// how local edits are told apart from stream updates.
    /// </summary>
    public void UpdateFromVehicleEditDto(InvolvedVehicle involvedVehicle, ICadUpdateContext updateContext, bool isLocalModified = true)
    {
        UpdateFromDto(involvedVehicle, updateContext, isLocalModified);
    }

    public InvolvedVehicle GetDto()
    {
        lock (Lock)
        {
            return _dto;
        }
    }

    public string Key
    {
        get
        {
            return _key;
        }
    }

    public bool IsLocalModified
    {
        get
        {
            lock (Lock)
            {
                return _isLocalModifiedAdd;
            }
        }
    }

    public string LicensePlate
    {
        get
        {
            lock (Lock)
            {
                return _licensePlate;
            }
        }
    }

    public string LicenseState
    {
        get
        {
            lock (Lock)
            {
                // The DTO's plain state text wins. Only when it is null is the license-state code
                // consulted, and that read is what triggers its lookup.
                return _licenseState ?? _licenseStateCode?.Value?.DisplayValue;
            }
        }
    }

    public YearMonth? LicenseExpirationDate
    {
        get
        {
            lock (Lock)
            {
                return _licenseExpirationDate;
            }
        }
    }

    public int? Year
    {
        get
        {
            lock (Lock)
            {
                return _year;
            }
        }
    }
    
    public string MakeAlias
    {
        get
        {
            lock (Lock)
            {
                // Uses the same fallback as LicenseState: a null alias falls back to the make
                // code's display value, forcing the make lookup.
                return _makeAlias ?? _make?.Value?.DisplayValue;
            }
        }
    }
    
    public string ModelAlias
    {
        get
        {
            lock (Lock)
            {
                // A null model alias falls back to the model code's display value, forcing the
                // model lookup.
                return _modelAlias ?? _model?.Value?.DisplayValue;
            }
        }
    }
    
    public string Vin
    {
        get
        {
            lock (Lock)
            {
                return _vin;
            }
        }
    }
    
    public string Owner
    {
        get
        {
            lock (Lock)
            {
                return _owner;
            }
        }
    }
    
    public string Comment
    {
        get
        {
            lock (Lock)
            {
                return _comment;
            }
        }
    }

    public Code LicenseType
    {
        get
        {
            lock (Lock)
            {
                return _licenseType?.Value;
            }
        }
    }
    
    public Code LicenseStateCode
    {
        get
        {
            lock (Lock)
            {
                return _licenseStateCode?.Value;
            }
        }
    }

    public Code Make
    {
        get
        {
            lock (Lock)
            {
                return _make?.Value;
            }
        }
    }

    public Code Model
    {
        get
        {
            lock (Lock)
            {
                return _model?.Value;
            }
        }
    }

    public Code PrimaryColor
    {
        get
        {
            lock (Lock)
            {
                return _primaryColor?.Value;
            }
        }
    }

    public Code SecondaryColor
    {
        get
        {
            lock (Lock)
            {
                return _secondaryColor?.Value;
            }
        }
    }

    public Code Style
    {
        get
        {
            lock (Lock)
            {
                return _style?.Value;
            }
        }
    }

    public IReadOnlyCollection<Code> Roles
    {
        get
        {
            lock (Lock)
            {
                return _roles?.Value;
            }
        }
    }
    public IEntityData GetEntityData()
    {
        // Delegates to the converter obtained in the constructor; neither this call nor
        // GetMasterEntity takes Lock.
        return _masterEntityConverter.GetEntityData();
    }
    
    public MasterEntity? GetMasterEntity()
    {
        return _masterEntityConverter.GetMasterEntity();
    }
}
