/*
 * Manual address tab. It keeps a form and the shared value in step both ways while the tab is
 * selected. Value changes reload the form until the user edits it. After an edit, the
 * _hasManualEntry flag stops the value from overwriting the typed fields. The form is created
 * lazily on the first selection. Handlers are attached on select and detached on deselect, so a
 * hidden tab never reacts. TrySubmit pushes the form into the value before checking completeness.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class AddressFieldManualViewModel
    : BaseSimpleFormViewModel<IAddressFieldManualInputForm>, IAddressFieldInputViewModel
{
    private readonly IAddressFieldManualInputFormFactory _factory;
    private IAddressField _field;
    private AddressFieldValueViewModel _value;
    private bool _isSelected;
    /// <summary>
    /// True once the user has edited the form. Selecting the tab, clearing or setting the current
    /// location resets it.
    /// </summary>
    private bool _hasManualEntry;

    public AddressFieldManualViewModel(ILogger<AddressFieldManualViewModel> logger,
        IFormViewModelContext formViewModelContext,
        IAddressFieldManualInputFormFactory factory)
        : base(logger, formViewModelContext)
    {
        _factory = factory;
    }

    public void Initialize(AddressFieldValueViewModel value, AddressFieldDialogParameter parameter)
    {
        _field = parameter?.Field;
        Value = value;
    }

    public string Label => Resources.DataModel_Manually;
    public string Icon => "IconEdit";
    /// <summary>
    /// The map tab has Index 2, so after sorting this tab comes after it.
    /// </summary>
    public int Index => 3;

    public AddressFieldValueViewModel Value
    {
        get => _value;
        private set => SetProperty(ref _value, value);
    }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (SetProperty(ref _isSelected, value))
            {
                OnIsSelectedChanged();
            }
        }
    }

    private void OnIsSelectedChanged()
    {
        if (IsSelected)
        {
            // Each selection starts out following the value again, even if the last visit held
            // manual edits.
            _hasManualEntry = false;
            InitialiseFormIfNull();
            Value.AddressChanged += ValueOnAddressChanged;
            // The form is loaded before the form handler is attached, so this load does not come
            // straight back as a manual entry.
            UpdateFormFromValue();
            Form.Activate(ActivationReason.Edit);
            Form.AddressValueChanged += FormOnAddressValueChanged;
        }
        else
        {
            Value.AddressChanged -= ValueOnAddressChanged;
            Form.AddressValueChanged -= FormOnAddressValueChanged;
            Form.Deactivate();
        }
    }

    private void InitialiseFormIfNull()
    {
        if (Form == null)
        {
            var form = _factory.Create(_field);
            Initialise(form, false, true);
        }
    }

    private void ValueOnAddressChanged(object sender, System.EventArgs e)
    {
        UpdateFormFromValue();
    }

    private void FormOnAddressValueChanged(object sender, System.EventArgs e)
    {
        // The form's change is applied on the UI dispatcher.
        Context.UiDispatchService.InvokeAsync(UpdateValueFromForm);
    }

    private void UpdateFormFromValue()
    {
        if (_hasManualEntry)
        {
            return;
        }

        var addressValue = _value.ToValue();
        // A null value clears the form instead of loading it.
        if (addressValue != null)
        {
            Form?.LoadFromAddressValue(addressValue);
            return;
        }

        Form?.Clear();
    }

    private void UpdateValueFromForm()
    {
        // The flag is set before the value is updated, so any AddressChanged raised in response
        // does not reload the form over the user's entry.
        _hasManualEntry = true;
        Value.UpdateFromValue(Form?.ToAddressValue());
    }

    public void ValueCleared()
    {
        Form?.Clear();
        _hasManualEntry = false;
    }

    public void SettingCurrentLocation()
    {
        Form?.Clear();
        _hasManualEntry = false;
    }

    protected override IEnumerable<IField> GetFormFields(IAddressFieldManualInputForm form)
    {
        return form.Children;
    }

    public bool TrySubmit()
    {
        // The form is pushed into the value first, so the dialog validates and stores what is on
        // screen even if no change event has run yet.
        UpdateValueFromForm();
        if (!IsComplete)
        {
            MagicMode?.Open(CompletenessStage.Complete);
        }

        return IsComplete;
    }

    public override void Destroy()
    {
        base.Destroy();

        if (Value != null)
        {
            // Removing handlers that were never attached has no effect, so this is correct whether
            // or not the tab was ever selected.
            Value.AddressChanged -= ValueOnAddressChanged;
        }

        if (Form != null)
        {
            Form.AddressValueChanged -= FormOnAddressValueChanged;
        }
    }
}
