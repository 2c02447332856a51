/*
 * Three values passed to CreateSimpleVehicleSection to choose its run search mode.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public enum RunSearchMode
{
    New,
    Edit,
    Hide
}
