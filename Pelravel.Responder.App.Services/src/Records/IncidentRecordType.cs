/*
 * Kinds of incident record, with None as the default zero value.
 */
namespace Pelravel.Responder.App.Services.Records;

public enum IncidentRecordType
{
    None,
    Simple,
    ReadonlySimple,
    Full,
    CallForService,
}
