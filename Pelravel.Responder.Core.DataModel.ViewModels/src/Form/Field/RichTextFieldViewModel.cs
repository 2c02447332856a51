/*
 * Keeps a rich text field's XAML string and its RichTextValue in step. Setting Xaml to a new
 * string rebuilds Value from it. Loading from the model writes the stored XAML into the backing
 * field directly, skipping that rebuild, so a model update is not turned back into a new Value.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class RichTextFieldViewModel : BasePrimitiveFieldViewModel<RichTextValue?, IRichTextField>
{
    private string? _xaml;

    public RichTextFieldViewModel(IRichTextField primitiveField, ILogger<RichTextFieldViewModel> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
        : base(primitiveField, logger, parentViewModel, formViewModelContext)
    {
        LightDarkMode = formViewModelContext.LightDarkMode;
    }

    public ILogger Logger => _logger;

    public bool IsOnlyFieldInSection => this.Parent is ISectionViewModel && this.Parent.Fields.Count == 1;

    public ILightDarkModeViewModel LightDarkMode { get; }

    public string? Xaml
    {
        get => _xaml;
        set => this.SetXamlValue(value);
    }

    protected sealed override void LoadFromModel()
    {
        // Compared before the base load runs; when Value already equals Field.Value, the XAML is
        // left as it is.
        if (!Equals(Value, Field.Value))
        {
            SetProperty(ref _xaml, Field.Value?.Xaml, nameof(Xaml));
        }
        base.LoadFromModel();
    }

    private bool SetXamlValue(string? value)
    {
        // Value is rebuilt only when the string actually changed, so setting the same XAML again
        // does nothing.
        if (base.SetProperty(ref _xaml, value, nameof(Xaml)))
        {
            OnXamlChanged();
            return true;
        }
        return false;
    }

    private void OnXamlChanged()
    {
        Value = RichTextValue.FromXaml(Xaml);
    }
}
