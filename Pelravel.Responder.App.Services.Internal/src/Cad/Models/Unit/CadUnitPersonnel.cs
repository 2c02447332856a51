/*
 * Wraps one person on a unit, with their own capability and equipment collections, which are
 * refreshed from the same DTO. The person's code table entry and phone number are looked up
 * lazily, the phone number being read from an attribute of that entry. Both lookups are reset on
 * every update so that they follow the newest handle. Properties read the latest snapshot under
 * the base's lock.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnitPersonnel : BaseUnitSubModel, ICadUnitPersonnel
{
    private const string PhoneNumberAttribute = "phoneNumber";

    private readonly ICadCodedValueSource _codedValueSource;
    private readonly string _key;
    private readonly CadUnitPersonnelCapabilities _capabilities;
    private readonly CadUnitPersonnelEquipments _equipments;

    private Personnel _personnel;
    private Lazy<Code> _personnelCode;
    private Lazy<string> _phoneNumber;

    public CadUnitPersonnel(ICadUnitInternal unit, ICadCodedValueSource codedValueSource, Personnel personnel,
        ICadUpdateContext updateContext) 
        : base(unit)
    {
        _codedValueSource = codedValueSource;
        // The model key is the handle's Key and is fixed at construction, while the key used for
        // the code lookup can differ.
        _key = personnel.PersonnelHandle.Key;

        // The child collections must exist before UpdateFromDto runs, because it refreshes them.
        _capabilities = new CadUnitPersonnelCapabilities(this, unit, codedValueSource);
        _equipments = new CadUnitPersonnelEquipments(this, unit);

        UpdateFromDto(personnel, updateContext);
    }

    public void UpdateFromDto(Personnel personnel, ICadUpdateContext updateContext)
    {
        _personnel = personnel;
        
        _capabilities.UpdateFromDtos(personnel.Capabilities, updateContext);
        _equipments.UpdateFromDtos(personnel.Equipment, updateContext);
        // Captures this update's handle, so the lookup follows any change to it.
        _personnelCode = new Lazy<Code>(() => _codedValueSource.GetPersonnel(PersonnelKey(personnel.PersonnelHandle)));
        // Chained on the code, so reading the phone number forces the code lookup first; with no
        // code entry the phone number is null.
        _phoneNumber = new Lazy<string>(() => _personnelCode.Value?.GetAttributeValueCaseInsensitive(PhoneNumberAttribute));
    }

    /// <summary>
    /// Prefers the CAD user key, then the Key, then the alias; a handle with no CAD user key but a
    /// Key of "P7" looks up "P7".
    /// </summary>
    private static string PersonnelKey(PersonnelHandle_2 personnelHandle) => 
        personnelHandle.CadUserKey ?? personnelHandle.Key ?? personnelHandle.Alias;

    public string Key => _key;

    public Code PersonnelCode
    {
        get
        {
            using (Lock.EnterScope())
            {
                // The first read after an update performs the lookup while the lock is held.
                return _personnelCode.Value;
            }
        }
    }

    public string Alias
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _personnel.PersonnelHandle.Alias;
            }
        }
    }

    public string FirstName
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _personnel.PersonnelHandle.FirstName;
            }
        }
    }

    public string SecondName
    {
        get
        {
            using (Lock.EnterScope())
            {
                // Exposed as SecondName but taken from the handle's last name.
                return _personnel.PersonnelHandle.LastName;
            }
        }
    }

    public string PhoneNumber
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _phoneNumber.Value;
            }
        }
    }

    public string CadUserKey
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _personnel.PersonnelHandle.CadUserKey;
            }
        }
    }

    public IReadOnlyCollection<ICadUnitCapability> Capabilities
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _capabilities.Values;
            }
        }
    }

    public IReadOnlyCollection<ICadUnitEquipment> Equipment
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _equipments.Values;
            }
        }
    }
}
