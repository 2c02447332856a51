/*
 * Reads the agency's state abbreviation from the package's free-form properties and returns null
 * when the state key is absent.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.PackageInfos;

public static class PackageInfoExtensions
{
    #region Members

    private const string StatePropertyKey = "state";

    #endregion

    #region Methods

    public static string? StateAbr(this PackageInfo packageInfo)
    {
        // The lookup uses the dictionary's own key comparer.
        if (!packageInfo.Properties.TryGetValue(StatePropertyKey, out var stateAbbreviation))
        {
            return null;
        }

        return stateAbbreviation;
    }

    #endregion
}
