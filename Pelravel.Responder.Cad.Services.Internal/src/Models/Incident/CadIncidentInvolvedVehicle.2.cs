/*
 * Holds one vehicle involved in an incident, built from an InvolvedVehicle DTO and refreshed in
 * place by later DTOs. The constructor fixes the key and a master-entity converter, then runs
 * UpdateFromDto, which resolves each coded key to a Code through the context's coded value source,
 * copies the plain fields and keeps the raw DTO for GetDto. Every getter reads its field under the
 * base class Lock. Local edits come in through UpdateFromVehicleEditDto, which marks the model as
 * locally modified by default, while a plain stream update clears that mark unless the caller
 * passes true.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

using System.Collections.Generic;
using System.Linq;
using Core.Configuration.Models.Shared;
using Core.Configuration.Models.Shared.CodeTable;
using Core.DataModel.Services.Form.Entity;
using Core.GatewayClients.Generated.Streaming;
using Services;
using Cad.Services.Models.Incident;
using Models.MasterEntityConverter;

public class CadIncidentInvolvedVehicle : BaseIncidentSubModel, ICadIncidentInvolvedVehicle
{
    private readonly ICadContextInternal _context;
    private readonly ICadMasterEntityConverter _masterEntityConverter;

    /// <summary>
    /// Set once from the first DTO; later updates replace every other field but never this one.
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
    private Code _licenseType;
    private Code _make;
    private Code _model;
    private Code _primaryColor;
    private Code _secondaryColor;
    private Code _style;
    private IReadOnlyCollection<Code> _roles;
    private Code _licenseStateCode;
    /// <summary>
    /// True when the latest update came from a local edit, false after a plain stream update;
    /// IsLocalModified exposes it.
    /// </summary>
    private bool _isLocalModifiedAdd;
    private InvolvedVehicle _dto;

    public CadIncidentInvolvedVehicle(
        ICadContextInternal context,
        InvolvedVehicle dto,
        ICadUpdateContext updateContext,
        ICadIncidentInternal incident,
        bool isLocalModified = false) : base(incident)
    {
        _context = context;
        _key = dto.Key;
        // The converter is bound to this instance, and GetEntityData and GetMasterEntity both
        // delegate to it.
        _masterEntityConverter = context.MasterEntityConverterFactory.GetConverter(this);
        // Runs last because UpdateFromDto reads _context, which must already be assigned.
        UpdateFromDto(dto, updateContext, isLocalModified);
    }

    /// <summary>
    /// Replaces the whole state from the DTO; isLocalModified defaults to false, so a stream update
    /// clears a mark left by an earlier local edit.
    /// </summary>
    public void UpdateFromDto(InvolvedVehicle dto, ICadUpdateContext updateContext, bool isLocalModified = false)
    {
        _dto = dto;
        var vehicle = dto.Vehicle;
        // A lookup may yield null, and the fallbacks below guard the state, make and model codes
        // with the null-conditional operator.
        _licenseStateCode = _context.CodedValueSource.GetVehicleLicenseState(vehicle.LicenseStateKey);
        _licenseType = _context.CodedValueSource.GetVehicleLicenseType(vehicle.LicenseTypeKey);
        _make = _context.CodedValueSource.GetVehicleMake(vehicle.MakeKey);
        _model = _context.CodedValueSource.GetVehicleModel(vehicle.ModelKey);
        _primaryColor = _context.CodedValueSource.GetVehicleColor(vehicle.PrimaryColorKey);
        _secondaryColor = _context.CodedValueSource.GetVehicleColor(vehicle.SecondaryColorKey);
        _style = _context.CodedValueSource.GetVehicleStyle(vehicle.StyleKey);
        _licensePlate = vehicle.LicensePlate;
        // The DTO's text wins and the coded value's display text is the fallback: with
        // LicenseState null and a code whose DisplayValue is "ABC", the field becomes "ABC"; with
        // both missing it stays null.
        _licenseState = vehicle.LicenseState ?? _licenseStateCode?.DisplayValue;
        // A missing or unparseable expiration becomes null instead of throwing.
        _licenseExpirationDate = YearMonth.TryParse(vehicle.LicenseExpiration, out var yearMonth) ? yearMonth : (YearMonth?)null;
        _year = vehicle.Year;
        // Make and model aliases follow the same rule, DTO text first and the code's display value
        // second.
        _makeAlias = vehicle.MakeAlias ?? _make?.DisplayValue;
        _modelAlias = vehicle.ModelAlias ?? _model?.DisplayValue;
        _vin = vehicle.Vin;
        _owner = vehicle.Owner;
        _comment = vehicle.Comment;
        // Null RoleKeys gives an empty list, so Roles is never null; each key is resolved on its
        // own and the list keeps the key order.
        _roles = dto.RoleKeys != null
            ? dto.RoleKeys.Select(_context.CodedValueSource.GetVehicleRole).ToList()
            : new List<Code>();
        _isLocalModifiedAdd = isLocalModified;
    }

    public void UpdateFromVehicleEditDto(InvolvedVehicle involvedVehicle, ICadUpdateContext updateContext, bool isLocalModified = true)
    {
        UpdateFromDto(involvedVehicle, updateContext, isLocalModified);
    }

    /// <summary>
    /// Returns the last DTO handed to UpdateFromDto as it was received, not one rebuilt from the
    /// fields.
    /// </summary>
    public InvolvedVehicle GetDto()
    {
        lock (Lock)
        {
            return _dto;
        }
    }
    
    public string Key => _key;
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
                return _licenseState;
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
                return _makeAlias;
            }
        }
    }

    public string ModelAlias
    {
        get
        {
            lock (Lock)
            {
                return _modelAlias;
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
                return _licenseType;
            }
        }
    }

    public Code LicenseStateCode
    {
        get
        {
            lock (Lock)
            {
                return _licenseStateCode;
            }
        }
    }

    public Code Make
    {
        get
        {
            lock (Lock)
            {
                return _make;
            }
        }
    }

    public Code Model
    {
        get
        {
            lock (Lock)
            {
                return _model;
            }
        }
    }

    public Code PrimaryColor
    {
        get
        {
            lock (Lock)
            {
                return _primaryColor;
            }
        }
    }

    public Code SecondaryColor
    {
        get
        {
            lock (Lock)
            {
                return _secondaryColor;
            }
        }
    }

    public Code Style
    {
        get
        {
            lock (Lock)
            {
                return _style;
            }
        }
    }

    public IReadOnlyCollection<Code> Roles
    {
        get
        {
            lock (Lock)
            {
                return _roles;
            }
        }
    }

    /// <summary>
    /// Both entity accessors pass straight through to the converter made in the constructor.
    /// </summary>
    public IEntityData GetEntityData()
    {
        return _masterEntityConverter.GetEntityData();
    }

    public MasterEntity? GetMasterEntity()
    {
        return _masterEntityConverter.GetMasterEntity();
    }
}
