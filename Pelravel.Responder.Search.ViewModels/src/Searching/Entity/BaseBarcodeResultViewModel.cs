/*
 * Defines the shared shape of barcode result cards. The non-generic base exposes bindable Icon,
 * Title, SubTitle, Tags and Details properties that simply call abstract generators. The generic
 * layer stores the scanned barcode and its display form. Nothing is cached, so each property read
 * re-runs its generator.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Search.ViewModels.Properties;

namespace Pelravel.Responder.Search.ViewModels.Searching.Entity;

public abstract class BaseBarcodeResultViewModel<T> : BaseBarcodeResultViewModel, IParameterizedViewModel<T>
    where T : IBaseBarcode
{
    /// <summary>
    /// The barcode exactly as passed to Initialize, and the one that GetBarcode returns.
    /// </summary>
    private T _barcode;
    /// <summary>
    /// The display form that every generator reads; it stays at its default until Initialize runs.
    /// </summary>
    private T _displayBarcode;
    
    public T DisplayBarcode
    {
        get => _displayBarcode;
    }

    public void Initialize(T barcode)
    {
        _barcode = barcode;
        // The display barcode must be of type T, or this cast throws.
        _displayBarcode = (T)barcode.GetDisplayBarcode();
    }

    public override IBaseBarcode GetBarcode()
    {
        return _barcode;
    }
}

public abstract class BaseBarcodeResultViewModel : ViewModelBase
{
    public abstract IBaseBarcode GetBarcode();

    protected abstract string DefineIcon();

    protected abstract string GenerateTitle();

    protected abstract string GenerateSubTitle();

    protected abstract IEnumerable<string> GenerateTags();

    protected abstract IEnumerable<BarcodeResultDetails> GenerateDetails();

    public string Icon
    {
        get => DefineIcon();
    }

    public string Title
    {
        get => GenerateTitle();
    }

    public string SubTitle
    {
        get => GenerateSubTitle();
    }

    public IEnumerable<string> Tags
    {
        get => GenerateTags();
    }

    public bool HasTags
    {
        // Enumerates Tags afresh, running GenerateTags again, and stops at the first tag found.
        get => Tags.Any();
    }

    public IEnumerable<BarcodeResultDetails> Details
    {
        get => GenerateDetails();
    }

    protected static string GetValueOrEmpty(string value = null)
    {
        // Null, empty and whitespace-only values all map to the empty-field resource, as does a
        // call with no argument.
        if (string.IsNullOrWhiteSpace(value))
        {
            return Resources.Search_EmptyField;
        }

        return value;
    }
}

/// <summary>
/// A group of detail rows with an optional heading; the first license group is left untitled.
/// </summary>
public class BarcodeResultDetails : ObservableCollection<BarcodeResultDetail>
{
    public BarcodeResultDetails(string title = null)
    {
        Title = title;
    }

    public string Title { get; }
}
