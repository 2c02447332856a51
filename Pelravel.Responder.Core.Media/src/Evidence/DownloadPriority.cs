/*
 * Download urgency: explicit requests default to UserRequested, and conditional requests default
 * to Background.
 */
namespace Pelravel.Responder.Core.Media.Evidence;

public enum DownloadPriority
{
    Background,
    UserRequested,
}
