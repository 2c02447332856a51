/*
 * Holds the user's CC/RMS database permissions as two lists of names and a path check made before
 * syncing form submission data. Both lists are read-only and indexable, so callers can read them
 * in order but cannot change them.
 */
namespace Pelravel.Responder.Core.Configuration.Services.Permissions;

/// <summary>
/// Describes the CC/RMS databases the user is permitted to either
/// search results for (<see cref="ViewableSealedCCRmsNames"/>) or
/// create form submission packets for (<see cref="CreateableCCRmsNames"/>).
/// </summary>
public interface IAmsPermissions
{
    /// <summary>
    /// Names used when choosing which databases a new form submission packet may target.
    /// </summary>
    IReadOnlyList<string> CreateableCCRmsNames { get; }
    /// <summary>
    /// Names of databases whose sealed results the user may view.
    /// </summary>
    IReadOnlyList<string> ViewableSealedCCRmsNames { get; }

    /// <summary>
    /// Checks whether the user has permissions for every path that we'd need to sync form submission data.
    /// </summary>
    /// <param name="paths">The URLs to check permissions for</param>
    /// <returns>
    /// <see langword="true"/> if the user was permitted to submit data to every path given,
    /// <see langword="false"/> if they don't have any type of permission (including read) on all of the paths
    /// </returns>
    bool HasReadPermission(IReadOnlyCollection<string> paths);
}
