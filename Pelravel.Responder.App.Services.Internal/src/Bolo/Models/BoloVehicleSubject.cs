/*
 * Models one vehicle from an alert: plate, state, year, make, model, up to three colours, VIN,
 * style, role and location. UpdateFromDto copies these from the server DTO after the base subject
 * update and derives the label from plate and state. The Label getter substitutes a resource
 * string when that label is blank. Text search runs over the string fields only.
 */
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.Services.Bolo.Properties;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.Util.Text;
using BoloVehicleSubjectDto = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.BoloVehicleSubject;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Models;

public class BoloVehicleSubject(string id, IBoloInternal rootModel, IEvidenceService evidenceService) : BaseBoloSubject(id, rootModel, evidenceService),  IBoloVehicleSubject
{
    /// <summary>
    /// Derived from licence plate and state in UpdateFromDto, and not included in the text search.
    /// </summary>
    private string _label;
    private string _role;
    private string _licensePlate;
    private string _licenseState;
    /// <summary>
    /// Nullable int copied straight from the DTO; being a number, it is not part of the text
    /// search.
    /// </summary>
    private int? _year;
    private string _make;
    private string _model;
    private string _primaryColor;
    private string _secondaryColor;
    private string _tertiaryColor;
    private string _vin;
    private string _style;
    private string _additionalDetails;
    private string _lastKnownLocation;

    /// <summary>
    /// Returns Resources.Bolo_Vehicle when the derived label is null, empty or whitespace.
    /// </summary>
    public override string Label
    {
        get
        {
            using var locked = Lock.EnterScope();
            return string.IsNullOrWhiteSpace(_label) ? Resources.Bolo_Vehicle : _label;
        }
    }

    public string Role
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _role;
        }
    }

    public string LicensePlate
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _licensePlate;
        }
    }

    public string LicenseState
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _licenseState;
        }
    }

    public int? Year
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _year;
        }
    }

    public string Make
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _make;
        }
    }

    public string Model
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _model;
        }
    }

    public string PrimaryColor
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _primaryColor;
        }
    }

    public string SecondaryColor
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _secondaryColor;
        }
    }

    public string TertiaryColor
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _tertiaryColor;
        }
    }

    public string Vin
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _vin;
        }
    }

    public string Style
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _style;
        }
    }

    public string AdditionalDetails
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _additionalDetails;
        }
    }

    public string LastKnownLocation
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _lastKnownLocation;
        }
    }

    /// <summary>
    /// The base update runs first. The cast then throws InvalidCastException if the DTO is a person
    /// or general subject. The label is computed from the DTO, not from the fields, so its place
    /// among the assignments does not matter.
    /// </summary>
    public override void UpdateFromDto(BoloSubject boloSubject, IBoloUpdateContext context)
    {
        base.UpdateFromDto(boloSubject, context);
        
        var dto = (BoloVehicleSubjectDto) boloSubject;
        _label = GenerateLabel(dto);
        _role = dto.Role;
        _licensePlate = dto.LicensePlate;
        _licenseState = dto.LicenseState;
        _year = dto.Year;
        _make = dto.Make;
        _model = dto.Model;
        _primaryColor = dto.PrimaryColor;
        _secondaryColor = dto.SecondaryColor;
        _tertiaryColor = dto.TertiaryColor;
        _vin = dto.Vin;
        _style = dto.Style;
        _additionalDetails = dto.AdditionalDetails;
        _lastKnownLocation = dto.LastKnownLocation;
    }
    
    /// <summary>
    /// Joins plate and state with ", " through TextUtil.ConcatenateWithSeparator; for example,
    /// plate ABC123 and state WA give "ABC123, WA".
    /// </summary>
    private static string GenerateLabel(BoloVehicleSubjectDto dto)
    {
        return TextUtil.ConcatenateWithSeparator(", ",  
            dto.LicensePlate,
            dto.LicenseState);
    }

    /// <summary>
    /// True when filter.Text appears in any listed string field; year and label are not searched.
    /// It does not test filter.HasText itself, since Bolo consults its subjects only when that is
    /// true.
    /// </summary>
    public override bool MatchesFilter(BoloFilter filter)
    {
        using var locked = Lock.EnterScope();

        return FilterUtil.ContainsAnyFilterText(filter.Text, _role, 
            _licensePlate, 
            _licenseState, 
            _make, 
            _model, 
            _primaryColor, 
            _secondaryColor,
            _tertiaryColor, 
            _vin, 
            _style, 
            _additionalDetails, 
            _lastKnownLocation);
    }
}
