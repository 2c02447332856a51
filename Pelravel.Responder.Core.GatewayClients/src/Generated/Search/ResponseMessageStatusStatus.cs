namespace Pelravel.Responder.Core.GatewayClients.Generated.Search;


[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
public enum ResponseMessageStatusStatus
{
    [System.Runtime.Serialization.EnumMember(Value = @"SUCCESS")]
    SUCCESS = 0,
    [System.Runtime.Serialization.EnumMember(Value = @"SUCCESS_NO_RECORD")]
    SUCCESS_NO_RECORD = 1,
    [System.Runtime.Serialization.EnumMember(Value = @"FAILURE")]
    FAILURE = 2,
    [System.Runtime.Serialization.EnumMember(Value = @"ERROR")]
    ERROR = 3,
    [System.Runtime.Serialization.EnumMember(Value = @"TEXT_ONLY")]
    TEXT_ONLY = 4,
    [System.Runtime.Serialization.EnumMember(Value = @"BAD_REQUEST")]
    BAD_REQUEST = 5,
    [System.Runtime.Serialization.EnumMember(Value = @"LOGIN_REQUIRED")]
    LOGIN_REQUIRED = 6,
}
