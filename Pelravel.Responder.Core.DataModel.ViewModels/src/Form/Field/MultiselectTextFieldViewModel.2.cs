/*
 * Keeps an observable copy of the field's string collection for editing and pushes every edit back
 * into Value as a new list. The copy is built in the constructor and rebuilt whenever the field
 * value changes. Each rebuild detaches the handler from the old copy before subscribing to the new
 * one, and both directions run through RunUpdateAction. Text and TextFieldTypeCase are exposed for
 * binding and are not written to Value here.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using ICollection = System.Collections.Generic.ICollection<string>;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class MultiselectTextFieldViewModel : BasePrimitiveFieldViewModel<ICollection, IMultiselectTextField>
    {
        private ObservableCollection<string> _selectedText;
        private string _text;

        public MultiselectTextFieldViewModel(IMultiselectTextField primitiveField, ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) : base(primitiveField, parentViewModel, formViewModelContext)
        {
            UpdateSelectedFromValue();
        }

        public TextFieldTypeCase TextFieldTypeCase => Field.TextFieldTypeCase;

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public ObservableCollection<string> SelectedText
        {
            get => _selectedText;
            private set => SetProperty(ref _selectedText, value);
        }

        protected override void OnFieldValueChanged()
        {
            base.OnFieldValueChanged();

            UpdateSelectedFromValue();
        }

        private void UpdateSelectedFromValue()
        {
            RunUpdateAction(() =>
            {
                CleanupSelectedText();

                // A null value gives an empty collection. A value of x and y gives a new
                // collection holding x and y, so edits never touch Field.Value itself.
                SelectedText = Field?.Value != null ? new ObservableCollection<string>(Field.Value) : new ObservableCollection<string>();
                SelectedText.CollectionChanged += SelectedTextCollectionChanged;
            });
        }

        private void UpdateValueFromSelected()
        {
            // ToList builds a fresh list, so the stored value stays separate from SelectedText.
            RunUpdateAction(() => { Value = SelectedText.ToList(); });
        }

        private void SelectedTextCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateValueFromSelected();
        }

        private void CleanupSelectedText()
        {
            if (SelectedText is not null)
            {
                SelectedText.CollectionChanged -= SelectedTextCollectionChanged;
            }
        }
    }
}
