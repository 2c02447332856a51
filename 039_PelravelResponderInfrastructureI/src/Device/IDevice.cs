namespace Pelravel.Responder.Infrastructure.Identity.Device;

public interface IDevice
{
    string Id { get; }
    string Description { get; }
    string Type { get; }
}
