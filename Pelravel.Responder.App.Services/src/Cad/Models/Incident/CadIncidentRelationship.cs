/*
 * Values 0, 1000 and 2000 sort MyCurrent before MyStacked before Other.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public enum CadIncidentRelationship
{
    MyCurrent = 0,
    MyStacked = 1000,
    Other = 2000
}
