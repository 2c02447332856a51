/*
 * Prepares a victim receipt for issuing by wrapping the model's victim and incident fields in
 * grouped, validated rows and tracking whether a receipt can be issued. CanIssue requires at least
 * one delivery channel, email or web portal, and no row with an error. It is recomputed when
 * either channel toggles or any row's error changes. Initialize must be called before the channel
 * properties are read, because they read and write the model directly. Destroy releases the rows
 * and the grouped view.
 */
namespace Pelravel.Responder.Records.ViewModels.Forms.Entity
{
    using System;
    using System.Collections.ObjectModel;
    using Infrastructure.Util.Extensions;
    using System.Linq;
    using Infrastructure.Util.Validation;
    using Core.DataModel.Services.Form;
    using Core.DataModel.Services.Form.Field;
    using Core.DataModel.Services.Form.ValueSource;
    using Services.Model.Workflow;
    using Infrastructure.ViewModels.Collections;
    using Infrastructure.ViewModels.Factories;
    using Infrastructure.ViewModels.MvvmSupport;
    using Properties;
    using Core.DataModel.ViewModels.Form;
    using Core.DataModel.ViewModels.Form.Field;

    public class VictimReceiptDataViewModel : ViewModelBase, IParameterizedViewModel<VictimReceiptData>, IDestructible
    {
        private readonly IFormViewModelContext _formViewModelContext;

        private VictimReceiptData _model;
        /// <summary>
        /// The default view over Fields is grouped by each wrapper's Group, which gives a victim
        /// details section and an incident details section.
        /// </summary>
        private readonly ICollectionView _fieldCollectionView;
        private bool _canIssue;
        private bool _isWebPortalReceiptAllowed;
        private bool _isEmailPopulated;

        public VictimReceiptDataViewModel(IFormViewModelContext formViewModelContext)
        {
            _formViewModelContext = formViewModelContext;
            Fields = new ObservableCollection<VictimFieldWrapperViewModel>();
            _fieldCollectionView = _formViewModelContext.CollectionViewManager.GetDefaultView(Fields);
            _fieldCollectionView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(VictimFieldWrapperViewModel.Group)));
        }

         public event EventHandler CanIssueChanged;

        public bool CanIssue
        {
            get => _canIssue;
            private set
            {
                if (SetProperty(ref _canIssue, value))
                {
                    CanIssueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool IsEmailPopulated => _isEmailPopulated;

        public bool UseEmail
        {
            get => _model.UseEmail;
            set
            {
                // Setting the same value does nothing and does not refresh CanIssue.
                if (!Equals(_model.UseEmail, value))
                {
                    _model.UseEmail = value;
                    RaisePropertyChanged();
                    RefreshCanIssue();
                }
            }
        }

        public bool IsWebPortalReceiptAllowed => _isWebPortalReceiptAllowed;

        public bool UseWebPortal
        {
            get => _model.UseWebPortal;
            set
            {
                if (!Equals(_model.UseWebPortal, value))
                {
                    _model.UseWebPortal = value;
                    RaisePropertyChanged();
                    RefreshCanIssue();
                }
            }
        }

        public ObservableCollection<VictimFieldWrapperViewModel> Fields { get; }

        public void Initialize(VictimReceiptData model)
        {
            // _model is assigned first because the UseEmail and UseWebPortal setters read it.
            _model = model;
            _isWebPortalReceiptAllowed = model.IsWebPortalReceiptAllowed;
            _isEmailPopulated = model.EmailField is not null;

            // Email is preselected only when there is an email field, and the portal only when it
            // is allowed. For example, no email field and a disallowed portal leave both off, so
            // CanIssue stays false whatever the fields hold.
            UseEmail = _isEmailPopulated;
            UseWebPortal = _isWebPortalReceiptAllowed;

            InitializeVictimFields(model);
            InitializeIncidentFields(model);

            // Needed because wrappers validate in their constructors before this class subscribes
            // to their ErrorChanged, and because the setters above skip the refresh when the value
            // is unchanged.
            RefreshCanIssue();
        }

        private void InitializeVictimFields(VictimReceiptData model)
        {
            // The email row reports the invalid-email message when EmailValidation rejects the
            // current value, and no error otherwise. It runs again on every change of the email
            // field.
            AddVictimTextFieldWrapper(model.EmailField, Resources.Records_Email, () =>
            {
                if (!EmailValidation.Validate(model.EmailField?.Value))
                {
                    return Resources.Records_InvalidEmail;
                }

                return null;
            });
            AddVictimTextFieldWrapper(model.TelephoneField, Resources.Records_Telephone);

            // Rows appear in the order they are added: email, telephone and the other victim
            // fields, then case number, incident number and the other incident fields.
            model.VictimFields.ForEach(AddVictimFieldWrapper);
        }

        private void InitializeIncidentFields(VictimReceiptData model)
        {
            AddIncidentFieldWrapper(model.CaseNumberField);
            AddIncidentFieldWrapper(model.IncidentNumber);

            model.IncidentFields.ForEach(AddIncidentFieldWrapper);
        }

        private void AddVictimFieldWrapper(IField field)
        {
            AddFieldWrapper(Resources.Records_VictimsDetails, field);
        }

        private void AddVictimTextFieldWrapper(ITextField field, string labelOverride, Func<string> validator = null)
        {
            AddTextFieldWrapper(Resources.Records_VictimsDetails, field, labelOverride, validator);
        }

        private void AddIncidentFieldWrapper(IField field)
        {
            AddFieldWrapper(Resources.Records_IncidentDetails, field);
        }

        private void AddFieldWrapper(string fieldGroup, IField field)
        {
            // Null fields are skipped, so a model lacking any of these fields yields fewer rows.
            if (field is not null)
            {
                var fieldViewModel = _formViewModelContext.FieldViewModelFactory.CreateViewModel(field, null, _formViewModelContext);
                AddFieldWrapper(fieldGroup, field, fieldViewModel);
            }
        }

        private void AddTextFieldWrapper(string fieldGroup, ITextField field, string labelOverride = null, Func<string> validator = null)
        {
            if (field is not null)
            {
                var fieldViewModel = _formViewModelContext.FieldViewModelFactory.CreateViewModel(field, null, _formViewModelContext);
                
                // A blank override, or a view model that is not a TextFieldViewModel, keeps the
                // factory's label.
                if (!string.IsNullOrWhiteSpace(labelOverride))
                {
                    if (fieldViewModel is TextFieldViewModel textFieldViewModel)
                    {
                        textFieldViewModel.LabelOverride = labelOverride;
                    }
                }

                AddFieldWrapper(fieldGroup, field, fieldViewModel, validator);
            }
        }

        private void AddFieldWrapper(string fieldGroup, IField field, IBaseFieldViewModel vm, Func<string> validator = null)
        {
            var wrapper = new VictimFieldWrapperViewModel(fieldGroup, vm, field, validator);
            // The handler is subscribed after construction, so the wrapper's first validation
            // raises no event here.
            wrapper.ErrorChanged += FieldWrapperOnErrorChanged;

            Fields.Add(wrapper);
        }

        private void FieldWrapperOnErrorChanged(object sender, EventArgs e)
        {
            RefreshCanIssue();
        }

        private void RefreshCanIssue()
        {
            // All on an empty Fields is true, so with no rows only the channel choice decides.
            CanIssue = 
                (UseEmail || UseWebPortal) &&
                Fields.All(x => string.IsNullOrWhiteSpace(x.Error));
        }

        private void DestroyFieldWrapper(VictimFieldWrapperViewModel wrapper)
        {
            wrapper.ErrorChanged -= FieldWrapperOnErrorChanged;
            wrapper.Destroy();
        }

        public void Destroy()
        {
            // Each wrapper is unsubscribed before it is destroyed, and the view is destroyed after
            // its source rows.
            Fields.ForEach(DestroyFieldWrapper);
            _fieldCollectionView.Destroy();
        }
    }
}
