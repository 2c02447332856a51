/*
 * Shows a victim receipt's contact and incident fields as grouped, validated field view models and
 * tracks whether the receipt can be issued. Initialize must run before the delivery flags are
 * read, since they read the model directly. Each field gets a wrapper tagged with its group; a
 * wrapper's error change recomputes CanIssue, which is true only when email or web portal delivery
 * is chosen and no wrapper has an error. CanIssueChanged fires only when that value actually
 * changes. Destroy unhooks and destroys every wrapper and the grouped view.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Validation;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity;

public class VictimReceiptDataViewModel : BaseViewModel, IParameterizedViewModel<VictimReceiptData>, IDestructible
{
    private readonly IFormViewModelContext _formViewModelContext;
    private VictimReceiptData? _model;

    /// <summary>
    /// Grouping by the wrapper's Group property puts the victim fields and the incident fields
    /// under their own headings.
    /// </summary>
    private readonly ICollectionView _fieldCollectionView;

    private bool _canIssue;
    private bool _isWebPortalReceiptAllowed;
    private bool _isEmailPopulated;

    public event EventHandler? CanIssueChanged;

    public VictimReceiptDataViewModel(IFormViewModelContext formViewModelContext)
    {
        _formViewModelContext = formViewModelContext;
        Fields = new ObservableCollection<VictimFieldWrapperViewModel>();

        _fieldCollectionView = _formViewModelContext.CollectionViewManager.GetDefaultView(Fields);
        _fieldCollectionView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(VictimFieldWrapperViewModel.Group)));
    }

    public bool CanIssue
    {
        get => _canIssue;
        private set
        {
            if (SetProperty(ref _canIssue, value))
            {
                // Raised only when SetProperty reports a change, so repeated refreshes with the
                // same result stay silent.
                CanIssueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public bool IsEmailPopulated => _isEmailPopulated;

    public bool UseEmail
    {
        get => _model!.UseEmail;
        set
        {
            // Writes straight to the model, so the chosen channel is carried by the model object
            // passed to Initialize.
            if (!Equals(_model!.UseEmail, value))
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
        get => _model!.UseWebPortal;
        set
        {
            if (!Equals(_model!.UseWebPortal, value))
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
        _model = model;

        _isWebPortalReceiptAllowed = model.IsWebPortalReceiptAllowed;
        _isEmailPopulated = model.EmailField is not null;

        // These setters refresh CanIssue before any wrappers exist, when All over an empty list is
        // true: with an email field present CanIssue briefly becomes true, and the final refresh
        // corrects it once the fields are added.
        UseEmail = _isEmailPopulated;
        UseWebPortal = _isWebPortalReceiptAllowed;

        InitializeVictimFields(model);
        InitializeIncidentFields(model);
        RefreshCanIssue();
    }

    private void InitializeVictimFields(VictimReceiptData model)
    {
        // The validator reads the email field's value at validation time and returns null when it
        // is valid, otherwise the invalid email message.
        AddVictimTextFieldWrapper(model.EmailField, Resources.Records_Email, () =>
        {
            if (EmailValidation.Validate(model.EmailField?.Value))
            {
                return null;
            }
            return Resources.Records_InvalidEmail;
        });
        AddVictimTextFieldWrapper(model.TelephoneField, Resources.Records_Telephone);
        // Fields keeps insertion order: email, telephone, other victim fields, then case number,
        // incident number and other incident fields.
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

    private void AddVictimTextFieldWrapper(ITextField? field, string labelOverride, Func<string?>? validator = null)
    {
        AddTextFieldWrapper(Resources.Records_VictimsDetails, field, labelOverride, validator);
    }

    private void AddIncidentFieldWrapper(IField? field)
    {
        AddFieldWrapper(Resources.Records_IncidentDetails, field);
    }

    /// <summary>
    /// Null fields are skipped, so optional model fields add no wrapper.
    /// </summary>
    private void AddFieldWrapper(string fieldGroup, IField? field)
    {
        if (field is not null)
        {
            var viewModel = _formViewModelContext.FieldViewModelFactory.CreateViewModel(field, parentViewModel: null, _formViewModelContext);
            AddFieldWrapper(fieldGroup, field, viewModel);
        }
    }

    private void AddTextFieldWrapper(string fieldGroup, ITextField? field, string? labelOverride = null, Func<string?>? validator = null)
    {
        if (field is not null)
        {
            var viewModel = _formViewModelContext.FieldViewModelFactory.CreateViewModel(field, parentViewModel: null, _formViewModelContext);

            // The override applies only to a text field view model with a non-blank label;
            // otherwise the field's own label stays.
            if (!string.IsNullOrWhiteSpace(labelOverride) && viewModel is TextFieldViewModel textVm)
            {
                textVm.LabelOverride = labelOverride;
            }
            AddFieldWrapper(fieldGroup, field, viewModel, validator);
        }
    }

    private void AddFieldWrapper(string fieldGroup, IField field, IBaseFieldViewModel vm, Func<string?>? validator = null)
    {
        var fieldWrapper = new VictimFieldWrapperViewModel(fieldGroup, vm, field, validator);
        // Removed again in DestroyFieldWrapper, so every wrapper added here must pass through it.
        fieldWrapper.ErrorChanged += FieldWrapperOnErrorChanged;
        Fields.Add(fieldWrapper);
    }

    private void FieldWrapperOnErrorChanged(object? sender, EventArgs e)
    {
        RefreshCanIssue();
    }

    private void RefreshCanIssue()
    {
        // For example, web portal chosen, email not chosen and an invalid email error on the email
        // wrapper gives false.
        CanIssue = (UseEmail || UseWebPortal) && Fields.All(x => string.IsNullOrWhiteSpace(x.Error));
    }

    private void DestroyFieldWrapper(VictimFieldWrapperViewModel wrapper)
    {
        wrapper.ErrorChanged -= FieldWrapperOnErrorChanged;
        wrapper.Destroy();
    }

    /// <summary>
    /// Destroys every wrapper first and then the grouped view built from Fields.
    /// </summary>
    public void Destroy()
    {
        Fields.ForEach(DestroyFieldWrapper);
        _fieldCollectionView.Destroy();
    }
}
