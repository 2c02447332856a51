/*
 * Keeps a field's collection of strings and an editable observable copy of it, SelectedText, in
 * step both ways. The copy is rebuilt at construction and on every field value change. A handler
 * on it writes the whole collection back to Value after any change. Text and TextFieldTypeCase are
 * bindable extras; only SelectedText feeds Value.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class MultiselectTextFieldViewModel : BasePrimitiveFieldViewModel<ICollection<string>, IMultiselectTextField>
{
    private ObservableCollection<string> _selectedText;
    private string? _text;

    public MultiselectTextFieldViewModel(IMultiselectTextField primitiveField, ILogger<MultiselectTextFieldViewModel> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
        : base(primitiveField, logger, parentViewModel, formViewModelContext)
    {
        // Runs here so that SelectedText is set and hooked from the start, not only after the
        // first field value change.
        this.UpdateSelectedFromValue();
    }

    public TextFieldTypeCase TextFieldTypeCase => this.Field.TextFieldTypeCase;

    public string? Text
    {
        get => _text;
        set => SetProperty(ref _text, value);
    }

    public ObservableCollection<string>? SelectedText
    {
        get => _selectedText;
        private set => SetProperty(ref _selectedText, value);
    }

    protected override void OnFieldValueChanged()
    {
        base.OnFieldValueChanged();
        this.UpdateSelectedFromValue();
    }

    private void UpdateSelectedFromValue()
    {
        this.RunUpdateAction(() =>
        {
            this.CleanupSelectedText();
            // A fresh copy of Field.Value is made, or an empty collection when it is null, so
            // edits reach the field only through Value and never change the stored collection in
            // place. The previous copy is unhooked first.
            this.SelectedText = this.Field?.Value != null ? new ObservableCollection<string>(this.Field.Value) : new ObservableCollection<string>();
            this.SelectedText.CollectionChanged += SelectedTextCollectionChanged;
        });
    }

    private void UpdateValueFromSelected()
    {
        this.RunUpdateAction(() =>
        {
            // The whole collection is written on every change, as a new list in its current order.
            this.Value = SelectedText.ToList();
        });
    }

    private void SelectedTextCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        this.UpdateValueFromSelected();
    }

    private void CleanupSelectedText()
    {
        if (this.SelectedText != null)
        {
            this.SelectedText.CollectionChanged -= SelectedTextCollectionChanged;
        }
    }
}
