/*
 * Names the main navigation region of the camera screens.
 */
namespace Pelravel.Responder.App.ViewModels.Camera.Navigation;

public static class CameraRegionNames
{
    public const string CameraMainRegion = "CameraMainRegion";
}
