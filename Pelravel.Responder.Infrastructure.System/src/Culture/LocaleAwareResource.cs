/*
 * Exposes a string that the delegate produces on every read of Value, so it always reflects what
 * the delegate returns at that moment. A culture change only raises ValueChanged, and listeners
 * then read Value again to get the new text.
 */
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Infrastructure.System.Culture;

public class LocaleAwareResource : IDynamicLabel, IDisposable
{
    private readonly ICultureService _cultureService;
    private readonly Func<string> _resourceSource;

    public LocaleAwareResource(ICultureService cultureService, Func<string> resourceSource)
    {
        _cultureService = cultureService;
        _resourceSource = resourceSource;
        _cultureService.CultureChanged += OnCultureChanged;
    }

    public string Value => _resourceSource();
    
    public event EventHandler? ValueChanged;

#region Equals and GetHashCode
    // Since the _resourceSource is a lambda we do not have a chance to compare locations.
    
    protected bool Equals(LocaleAwareResource other)
    {
        // Delegate equality: two resources are equal when their delegates have the same method and
        // target, not when they return the same string.
        return Equals(_resourceSource, other._resourceSource);
    }

    public override bool Equals(object? obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((LocaleAwareResource)obj);
    }

    public override int GetHashCode()
    {
        // Zero only for a null delegate, which keeps hash codes consistent with Equals.
        return _resourceSource?.GetHashCode() ?? 0;
    }
#endregion

    private void OnCultureChanged(object? sender, EventArgs e)
    {
        ValueChanged?.Invoke(this, EventArgs.Empty);
    }

    public void Dispose()
    {
        _cultureService.CultureChanged -= OnCultureChanged;
    }
}
