/*
 * A read-only description of the host: its name, description and type.
 */
namespace Pelravel.Responder.Infrastructure.Identity.HostInfo;

public interface IHostInfo
{
    string Hostname { get; }
    string Description { get; }
    string Type { get; }
}
