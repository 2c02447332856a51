/*
 * A culture-dependent string label that treats texts differing only in letter case as the same.
 */
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Infrastructure.System.Culture;

// This is intended to be shared across multiple systems, for labels or names or descriptions,
// that are the same across many languages - at least in the mapping file. This is meant to help
// when the same strings already have translations available.
public class LocalisedLabel : BaseLocalisedData<string>, IDynamicLabel
{
    public LocalisedLabel(string defaultLabel, IDictionary<string, string> translations, ICultureService cultureService) : base(defaultLabel, translations, cultureService)
    {
    }

    protected override bool IsEqual(string oldData, string newData)
    {
        // Example: with a current value of "Send" and a new translation of "SEND", the two compare
        // equal, so Value stays "Send" and no ValueChanged is raised.
        return string.Equals(oldData, newData, StringComparison.InvariantCultureIgnoreCase);
    }
}
