/*
 * Media source kinds; Unknown is 0, so an unset value equals Unknown.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Media;
public enum MediaSourceType
{
    Unknown,
    Dash
}
