namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using Configuration.Models.Shared.CodeTable;
    using DataModel.Validation;
    using Infrastructure.Util.Extensions;
    using Services.Form;
    using Services.Form.Field;
    using Services.Form.Validators;
    using Data;

    /// <summary>
    /// View model base for multiple-selection choice-based form fields.
    /// </summary>
    /// <typeparam name="T"> The base field type being bound to the view model.  </typeparam>
    public class BaseMultiSelectChoiceFieldViewModel<T> :
        BaseCodeFieldViewModel<ICollection<Code>, T>
        where T : class, IMultiselectChoiceField
    {
        private ObservableCollection<CodeViewModel> _selectedCodes;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseMultiSelectChoiceFieldViewModel{T}"/> class.
        /// </summary>
        /// <param name="multiselectChoiceField"> The multi-select choice field. </param>
        /// <param name="parentViewModel"> The parent view model of this field view model.  </param>
        /// <param name="formViewModelContext"> The form context of the form containing this field view model.  </param>
        public BaseMultiSelectChoiceFieldViewModel(T multiselectChoiceField, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
            : base(multiselectChoiceField, parentViewModel, formViewModelContext)
        {
        }

        /// <inheritdoc/>
        protected override void DispatchCodeBindingChanged()
        {
            base.DispatchCodeBindingChanged();

            SelectedCodes.ForEach(
                x =>
                    {
                        x.SetStrings();
                    });
        }

        /// <summary>
        /// Gets the currently selected <see cref="CodeViewModel"/> or null if nothing is selected.
        /// </summary>
        public ObservableCollection<CodeViewModel> SelectedCodes
        {
            get
            {
                return _selectedCodes;
            }

            private set
            {
                SetProperty(ref _selectedCodes, value);
            }
        }

        /// <inheritdoc/>
        protected override void LoadFromModel()
        {
            base.LoadFromModel();
            UpdateSelectedFromValue();
        }

        private void UpdateSelectedFromValue()
        {
            RunUpdateAction(
                () =>
                    {
                        CleanupSelectedCodes();

                        SelectedCodes = Field?.Value != null
                                       ? new ObservableCollection<CodeViewModel>(Field.Value.Select(x => x.ToCodeViewModel(Field)))
                                       : new ObservableCollection<CodeViewModel>();

                        SelectedCodes.CollectionChanged += SelectedCodesOnCollectionChanged;
                    });
        }

        private void SelectedCodesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateValueFromSelected();
        }

        private void UpdateValueFromSelected()
        {
            RunUpdateAction(() => { Value = SelectedCodes.Select(x => x.Code).ToList(); });
        }

        /// <inheritdoc/>
        protected override CodeViewModel ToCodeViewModel(Code code, T field)
        {
            return code?.ToCodeViewModel(field);
        }

        private void CleanupSelectedCodes()
        {
            if (SelectedCodes != null)
            {
                SelectedCodes.CollectionChanged -= SelectedCodesOnCollectionChanged;
            }
        }

        /// <inheritdoc />
        public override void Destroy()
        {
            base.Destroy();
            SelectedCodes = null;
        }
    }
}
