namespace Pelravel.Responder.Records.Services;

public enum IncidentRecordType
{
    None,
    Simple,
    ReadonlySimple,
    Full,
    CallForService,
}
