/*
 * Holds the barcode behind a result card, both as parsed and in its display variant, and turns the
 * abstract generators into bindable properties. A factory passes the barcode to Initialize, which
 * must run before any display property is read. Subclasses build the icon, title, subtitle, tags
 * and details from DisplayBarcode. The non-generic base lets callers reach the original barcode
 * without knowing its type.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Linq;
using Pelravel.Responder.App.ViewModels.Search.Properties;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Entity;

public abstract class BaseBarcodeResultViewModel<T> : BaseBarcodeResultViewModel, IParameterizedViewModel<T> where T : IBaseBarcode
{
    private T _barcode;
    private T _displayBarcode;
    
    public T DisplayBarcode => _displayBarcode;

    public void Initialize(T barcode)
    {
        _barcode = barcode;
        // The cast throws if GetDisplayBarcode returns an object that is not a T.
        _displayBarcode = (T)barcode.GetDisplayBarcode();
    }
    
    /// <summary>
    /// Returns the barcode as parsed, not the display variant, so entity data taken from it does
    /// not depend on display formatting.
    /// </summary>
    public override IBaseBarcode GetBarcode()
        => _barcode;
}

public abstract class BaseBarcodeResultViewModel : BaseViewModel
{
    public abstract IBaseBarcode GetBarcode();

    protected abstract string DefineIcon();
    protected abstract string GenerateTitle();
    protected abstract string GenerateSubTitle();
    protected abstract IEnumerable<string> GenerateTags();
    protected abstract IEnumerable<BarcodeResultDetails> GenerateDetails();
    
    /// <summary>
    /// These are computed on each read and never cached. HasTags, for example, runs GenerateTags
    /// again rather than reusing Tags.
    /// </summary>
    public string Icon => DefineIcon();
    public string Title => GenerateTitle();
    public string SubTitle => GenerateSubTitle();
    public IEnumerable<string> Tags => GenerateTags();
    public bool HasTags => Tags.Any();
    public IEnumerable<BarcodeResultDetails> Details => GenerateDetails();

    /// <summary>
    /// Drops null and whitespace values before joining. For example, "/" with "A", null, " " and
    /// "B" gives "A/B". If every value is blank, the result is the empty-field placeholder.
    /// </summary>
    protected static string ConcatValuesOrEmpty(string separator, params string?[] values)
        => GetValueOrEmpty(string.Join(separator, values.Where(v => !string.IsNullOrWhiteSpace(v))));

    protected static string GetValueOrEmpty(string? value = null)
        => string.IsNullOrWhiteSpace(value) ? Resources.Search_EmptyField : value;
}
