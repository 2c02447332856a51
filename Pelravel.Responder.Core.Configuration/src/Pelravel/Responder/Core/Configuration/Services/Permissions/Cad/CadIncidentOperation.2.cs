/*
 * Lists the CAD incident operations checked by IsOperationAvailable. Edit has value zero, so it is
 * the default.
 */
namespace Pelravel.Responder.Core.Configuration.Services.Permissions.Cad
{
    public enum CadIncidentOperation
    {
        Edit,
        Comment,
        SelfAssign
    }
}
