/*
 * Models one person from an alert: name parts, physical description, role and last known location,
 * copied from the server DTO after the base subject update. UpdateFromDto first builds a display
 * name with the quoted moniker placed after the first name. It then derives the label from that
 * name plus the age. The Label getter falls back to a resource string when the label is blank.
 * Text search covers the individual fields, not the derived name or label.
 */
using System;
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.Services.Bolo.Properties;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.Util.Text;
using BoloPersonSubjectDto = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.BoloPersonSubject;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Models;

public class BoloPersonSubject(string id, IBoloInternal bolo, IEvidenceService evidenceService)
    : BaseBoloSubject(id, bolo, evidenceService), IBoloPersonSubject
{
    /// <summary>
    /// Derived from the full name and the age, not received from the server.
    /// </summary>
    private string _label;
    private string _role;
    private string _fullNameAndMoniker;
    private string _lastName;
    private string _firstName;
    private string _middleName;
    private string _moniker;
    private DateTimeOffset? _birthDate;
    /// <summary>
    /// Kept as the server's text rather than computed from _birthDate; it is also appended to the
    /// label.
    /// </summary>
    private string _age;
    private string _sex;
    private string _race;
    private string _height;
    private string _weight;
    private string _hairColor;
    private string _eyeColor;
    private string _physicalBuild;
    private string _additionalDetails;
    private string _lastKnownLocation;

    /// <summary>
    /// Returns Resources.Bolo_Person when the derived label is null, empty or whitespace, for
    /// example when ConcatenateWithSeparator produced an empty string.
    /// </summary>
    public override string Label
    {
        get
        {
            using var locked = Lock.EnterScope();
            return string.IsNullOrWhiteSpace(_label) ? Resources.Bolo_Person : _label;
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

    public string FullNameAndMoniker
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _fullNameAndMoniker;
        }
    }

    public string LastName
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _lastName;
        }
    }

    public string FirstName
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _firstName;
        }
    }

    public string MiddleName
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _middleName;
        }
    }

    public string Moniker
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _moniker;
        }
    }

    public DateTimeOffset? BirthDate
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _birthDate;
        }
    }

    public string Age
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _age;
        }
    }

    public string Sex
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _sex;
        }
    }

    public string Race
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _race;
        }
    }

    public string Height
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _height;
        }
    }

    public string Weight
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _weight;
        }
    }

    public string HairColor
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _hairColor;
        }
    }

    public string EyeColor
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _eyeColor;
        }
    }

    public string PhysicalBuild
    {
        get
        {
            using var locked = Lock.EnterScope();
            return _physicalBuild;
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
    /// The base update runs first, then the cast, which throws InvalidCastException for any other
    /// subject DTO type. The full name must be built before the label, because GenerateLabel reuses
    /// it.
    /// </summary>
    public override void UpdateFromDto(BoloSubject boloSubject, IBoloUpdateContext context)
    {
        base.UpdateFromDto(boloSubject, context);
        var dto = (BoloPersonSubjectDto) boloSubject;
        _fullNameAndMoniker = GenerateFullNameAndMoniker(dto);
        _label = GenerateLabel(dto, _fullNameAndMoniker);
        _role = dto.Role;
        _lastName = dto.LastName;
        _firstName = dto.FirstName;
        _middleName = dto.MiddleName;
        _moniker = dto.Moniker;
        _birthDate = dto.BirthDate;
        _age = dto.Age;
        _sex = dto.Sex;
        _race = dto.Race;
        _height = dto.Height;
        _weight = dto.Weight;
        _hairColor = dto.HairColor;
        _eyeColor = dto.EyeColor;
        _physicalBuild = dto.PhysicalBuild;
        _additionalDetails = dto.AdditionalDetails;
        _lastKnownLocation = dto.LastKnownLocation;
    }

    /// <summary>
    /// Joins the full name and the age with ", " through TextUtil.ConcatenateWithSeparator; the age
    /// is used exactly as the server sent it.
    /// </summary>
    private static string GenerateLabel(BoloPersonSubjectDto dto, string fullNameAndMoniker)
    {
        return TextUtil.ConcatenateWithSeparator(", ",  
            fullNameAndMoniker,
            dto.Age);
    }

    /// <summary>
    /// A null, empty or whitespace moniker becomes null instead of a pair of empty quotes, and a
    /// moniker Red becomes "Red" with the quote characters included. The parts go to
    /// ConcatenateWithSeparator with a space in the order first, moniker, middle, last, so with all
    /// present they give Ann "Red" B Lee.
    /// </summary>
    private static string GenerateFullNameAndMoniker(BoloPersonSubjectDto dto)
    {
        // A char plus a string is string concatenation in C#, so this builds a string and not a
        // numeric sum.
        var moniker  = string.IsNullOrWhiteSpace(dto.Moniker) ? null : '"' + dto.Moniker + '"';
        return TextUtil.ConcatenateWithSeparator(" ",  
            dto.FirstName,
            moniker,
            dto.MiddleName,
            dto.LastName);
    }
    
    /// <summary>
    /// True when filter.Text occurs in any listed field. Birth date, label and the combined full
    /// name are not searched.
    /// </summary>
    public override bool MatchesFilter(BoloFilter filter)
    {
        using var locked = Lock.EnterScope();

        return FilterUtil.ContainsAnyFilterText(filter.Text, _role, 
            _lastName,
            _firstName,
            _middleName,
            _moniker,
            _age,
            _sex,
            _race,
            _height,
            _weight,
            _hairColor,
            _eyeColor,
            _physicalBuild,
            _additionalDetails,
            _lastKnownLocation); 
    }
}
