using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Cad;

[GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
public enum ApiError_2ErrorCode
{

    [EnumMember(Value = @"HTTP")]
    HTTP = 0,

    [EnumMember(Value = @"ServiceError")]
    ServiceError = 1,

    [EnumMember(Value = @"UnknownError")]
    UnknownError = 2,

    [EnumMember(Value = @"ArgumentError")]
    ArgumentError = 3,

    [EnumMember(Value = @"PermissionError")]
    PermissionError = 4,

    [EnumMember(Value = @"BookOnUserNotExist")]
    BookOnUserNotExist = 5,

    [EnumMember(Value = @"BookOnSessionExist")]
    BookOnSessionExist = 6,

    [EnumMember(Value = @"BookOnUserAssignConflict")]
    BookOnUserAssignConflict = 7,

    [EnumMember(Value = @"BookOnNoArea")]
    BookOnNoArea = 8,

    [EnumMember(Value = @"BookOnRadioAssigned")]
    BookOnRadioAssigned = 9,

    [EnumMember(Value = @"BookOnVehicleAssigned")]
    BookOnVehicleAssigned = 10,

    [EnumMember(Value = @"BookOffAssignedIncident")]
    BookOffAssignedIncident = 11,

    [EnumMember(Value = @"UnitsPartiallyDispatched")]
    UnitsPartiallyDispatched = 12,

    [EnumMember(Value = @"IdNotExist")]
    IdNotExist = 13,

    [EnumMember(Value = @"SessionIdNotExist")]
    SessionIdNotExist = 14,

    [EnumMember(Value = @"DeviceIdAlreadyInUse")]
    DeviceIdAlreadyInUse = 15,

    [EnumMember(Value = @"InvalidDeviceId")]
    InvalidDeviceId = 16,

    [EnumMember(Value = @"UnitAlreadyOnDuty")]
    UnitAlreadyOnDuty = 17,

    [EnumMember(Value = @"UnitAlreadyOffDuty")]
    UnitAlreadyOffDuty = 18,

    [EnumMember(Value = @"IncidentAlreadyClosed")]
    IncidentAlreadyClosed = 19,

    [EnumMember(Value = @"IncidentAlreadyOpened")]
    IncidentAlreadyOpened = 20,

    [EnumMember(Value = @"CCCADUserPermissionError")]
    CCCADUserPermissionError = 21,

    [EnumMember(Value = @"TimeOut")]
    TimeOut = 22,

    [EnumMember(Value = @"CacheDataMiss")]
    CacheDataMiss = 23,

    [EnumMember(Value = @"CustomerOnboardIncomplete")]
    CustomerOnboardIncomplete = 24,
}
