/*
 * Exposes the machine's product name and manufacturer as read-only strings.
 */
namespace Pelravel.Responder.Infrastructure.Platform.System;

public interface ISystemInfoService
{
    string SystemProductName { get; }
    string SystemManufacturer { get; }
}
