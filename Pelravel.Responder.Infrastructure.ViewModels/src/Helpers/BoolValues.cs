/*
 * Boolean constants exposed as static properties returning true and false.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Helpers;

public static class BoolValues
{
    public static bool True => true;
    public static bool False => false;
}
