/*
 * Stand-in for the licensing entry point of the Rebex libraries, which are paid and not used here.
 * It only holds the key that the caller sets: the XTS code in this stand-in is the project's own
 * and needs no licence.
 */
namespace Rebex;

public static class Licensing
{
    public static string? Key { get; set; }
}
