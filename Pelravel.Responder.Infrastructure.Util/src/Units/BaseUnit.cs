/*
 * Base for culture-aware unit wrappers. It holds a UnitsNet quantity and an optional culture, and
 * lets subclasses supply per-culture formatters that take priority over the default text.
 */
using System.Globalization;

namespace Pelravel.Responder.Infrastructure.Util.Units;

public abstract class BaseUnit<T>
{
    protected static readonly string s_enGbCulture = "en-GB";
    protected static readonly string s_keySeparator = "_";

    protected delegate string Formatter(T unit, CultureInfo cultureInfo);

    protected internal BaseUnit(T value, CultureInfo cultureOverride)
    {
        Value = value;
        _cultureOverride = cultureOverride;
    }

    protected CultureInfo CurrentCulture => _cultureOverride ?? CultureInfo.CurrentCulture;

    protected abstract Dictionary<string, Formatter> FormatOverrides { get; }

    protected T Value { get; }

    protected string GetOverride(string unitType)
    {
        // Keys join the culture name and a unit code, for example en-GB + _ + cm. No match returns
        // null, so callers fall back with ??.
        if (FormatOverrides.TryGetValue(CurrentCulture.Name + s_keySeparator + unitType, out var value))
        {
            return value(Value, CurrentCulture);
        }
        return null;
    }

    private readonly CultureInfo _cultureOverride;
}
