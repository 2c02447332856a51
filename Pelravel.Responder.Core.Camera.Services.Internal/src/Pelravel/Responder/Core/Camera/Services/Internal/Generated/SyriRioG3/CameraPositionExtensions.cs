/*
 * Turns camera position enum values into display labels taken from the localized resources. The
 * nullable overload passes any non-null value to the non-nullable overload and uses the
 * unknown-position resource for null. The non-nullable overload maps each listed member to its own
 * resource string.
 */
namespace Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3
{
    using Pelravel.Responder.Core.Camera.Services.Properties;

    public static class CameraPositionExtensions
    {
        public static string GetPositionLabel(this CameraPositionEnum? position)
        {
            // For null, the conditional access yields null and the coalesce supplies the unknown
            // label. A non-null value is unwrapped and goes to the non-nullable overload below.
            return position?.GetPositionLabel() ?? Resources.Camera_PositionUnknown;
        }

        public static string GetPositionLabel(this CameraPositionEnum position)
        {
            switch (position)
            {
                case CameraPositionEnum.Body:
                    return Resources.Camera_PositionBody;
                case CameraPositionEnum.Front:
                    return Resources.Camera_PositionFront;
                case CameraPositionEnum.FrontWide:
                    return Resources.Camera_PositionFrontWide;
                case CameraPositionEnum.Right:
                    return Resources.Camera_PositionRight;
                case CameraPositionEnum.Rear:
                    return Resources.Camera_PositionRear;
                case CameraPositionEnum.Left:
                    return Resources.Camera_PositionLeft;
                case CameraPositionEnum.Cabin:
                    return Resources.Camera_PositionCabin;
                case CameraPositionEnum.CameraOne:
                    return Resources.Camera_PositionCameraOne;
                case CameraPositionEnum.CameraTwo:
                    return Resources.Camera_PositionCameraTwo;
                case CameraPositionEnum.IPOne:
                    return Resources.Camera_PositionIPOne;
                case CameraPositionEnum.IPTwo:
                    return Resources.Camera_PositionIPTwo;
                case CameraPositionEnum.IPThree:
                    return Resources.Camera_PositionIPThree;
                case CameraPositionEnum.IPFour:
                    return Resources.Camera_PositionIPFour;
                default:
                    // Values with no case, including numbers outside the declared members, fall
                    // back to the enum's name or numeric text instead of throwing.
                    return position.ToString();
            }
        }
    }
}
