namespace Pelravel.Responder.Core.Media.Upload;

public enum CurrentStatus
{
    Active,
    Inactive,
    Error
}
