/*
 * Runs the signature capture dialog. OnShown reads the field, the callback and the empty-signature
 * flag from the navigation parameters, loads the field's stored strokes into the bindable
 * Signature, and subscribes to label and signature changes that OnClosed removes again. Clear and
 * Ok drive editing: CanOk gates saving on _canEdit and on whether strokes exist, and Ok writes the
 * strokes back to the field. For a field bound to the signature workflow item, the court and
 * respond date and time texts are read once from workflow fields on the form's root node.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Signature;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class SignatureFieldDialogViewModel : BaseDialogViewModel
    {
        private ISignatureField _field;

        private ActionCommandBase _okCommand;
        private ActionCommandBase _clearCommand;

        /// <summary>
        /// False while the field already holds a valid signature, so a saved signature is read-only
        /// until Clear runs. CanOk also reads this flag.
        /// </summary>
        private bool _canEdit;


        /// <summary>
        /// The capture area used by the dialog. 608 by 342 has the same aspect ratio as the inline
        /// field's 240 by 135.
        /// </summary>
        private const double BoundsWidth = 608;
        private const double BoundsHeight = 342;

        private Action _signatureCapturedCallback;

        /// <summary>
        /// When true, OK stays disabled until at least one stroke exists.
        /// </summary>
        private bool _disallowEmptySignature;
        private string _courtName;
        private string _courtDate;
        private string _courtTime;
        private string _respondDate;
        private string _respondTime;

        public SignatureFieldDialogViewModel(
            ILogger<BaseDialogViewModel> logger,
            IBindableSignatureValue bindableSignatureValue,
            IUiContext uiContext) : base(logger, uiContext)
        {
            Title = Resources.DataModel_SignatureTitle;

            IsPublicFacing = true;

            Signature = bindableSignatureValue;
        }

        public IBindableSignatureValue Signature { get; }

        /// <summary>
        /// Falls back to the default prompt when the field is missing or its prompt text is null or
        /// empty.
        /// </summary>
        public string PromptLabel => string.IsNullOrEmpty(_field?.PromptLabel?.Value)
            ? Resources.DataModel_SignatureSignBelow
            : _field.PromptLabel.Value;

        public string CourtName
        {
            get => _courtName;
            set => SetProperty(ref _courtName, value);
        }

        public string CourtDate
        {
            get => _courtDate;
            set => SetProperty(ref _courtDate, value);
        }

        public string CourtTime
        {
            get => _courtTime;
            set => SetProperty(ref _courtTime, value);
        }

        public string RespondDate
        {
            get => _respondDate;
            set => SetProperty(ref _respondDate, value);
        }

        public string RespondTime
        {
            get => _respondTime;
            set => SetProperty(ref _respondTime, value);
        }

        public bool CanEdit => _canEdit;

        public ICommand OkCommand => _okCommand ??= CreateCommand(UserAction.SignatureFieldDialogOk, Ok, CanOk);

        public ICommand ClearCommand => _clearCommand ??= CreateCommand(UserAction.SignatureFieldDialogClear, Clear);

        #region Command functions

        /// <summary>
        /// Setting _canEdit before clearing makes a saved signature editable again.
        /// RaiseCommandChanges then lets OK re-evaluate.
        /// </summary>
        private void Clear()
        {
            _canEdit = true;

            Signature.Clear();

            RaiseCommandChanges();
        }

        /// <summary>
        /// Example: with a saved valid signature, _canEdit is false and OK stays disabled until
        /// Clear. After Clear, with no strokes drawn, OK is enabled only when
        /// _disallowEmptySignature is false.
        /// </summary>
        private bool CanOk()
        {
            return _canEdit && (Signature.HasValue || !_disallowEmptySignature);
        }

        /// <summary>
        /// ToSignatureValue returns null when there are no strokes, so an empty pad passes null to
        /// SetValueFromEdit. The callback runs only after Close.
        /// </summary>
        private void Ok()
        {
            var signature = Signature.ToSignatureValue();

            _field?.SetValueFromEdit(signature);

            Close();

            _signatureCapturedCallback?.Invoke();
        }
        #endregion

        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);

            _field = p.Get<ISignatureField>("Field");

            _signatureCapturedCallback = p.Get<Action>("Callback");

            // If "Field" was missing, _field?.Value yields null, and null != true is true. The
            // dialog therefore opens editable with an empty pad.
            _canEdit = _field?.Value.HasValidSignature() != true;

            _disallowEmptySignature = p.Get<bool>("DisallowEmptySignature");

            Title = GetTitle();

            // This must come after _field is read, so the pad receives the stored strokes together
            // with the dialog's 608 by 342 bounds.
            Signature.Update(_field?.Value, BoundsWidth, BoundsHeight);

            // Tracks HasValue so OK's enabled state follows strokes as they are drawn or cleared.
            Signature.PropertyChanged += OnSignaturePropertyChanged;

            RaiseCommandChanges();

            if (_field != null)
            {
                _field.Label.ValueChanged += TitleLabelOnValueChanged;
                _field.PromptLabel.ValueChanged += PromptLabelOnValueChanged;
            }

            // Get show field values for CourtName, CourtDate, CourtTime, RespondDate, RespondTime

            if (_field is IBoundPrimitiveField boundField)
            {
                var workflowBinding = boundField.WorkflowBinding;

                // if _field is signature field, extract the value of the workflow fields from it
                if (workflowBinding?.Item == WorkflowBindingItem.RecipientSignature)
                {
                    // The workflow fields are looked up from the root node. If the root is not an
                    // IWorkflowBoundForm, CourtName becomes null and SetDate leaves the date and
                    // time texts unchanged.
                    var workFlowBoundForm = _field.RootNode as IWorkflowBoundForm;
                    var showNameField = workFlowBoundForm?.GetWorkflowField(WorkflowBindingItem.Court);
                    var showDateField = workFlowBoundForm?.GetWorkflowField(WorkflowBindingItem.CourtDate);
                    var showWarningDateField =
                        workFlowBoundForm?.GetWorkflowField(WorkflowBindingItem.ResponseDate);

                    CourtName = showNameField?.ToDisplayValue();
                    SetDate(ref _courtDate, ref _courtTime, nameof(CourtDate), nameof(CourtTime), showDateField);
                    SetDate(ref _respondDate, ref _respondTime, nameof(RespondDate), nameof(RespondTime),
                        showWarningDateField);
                }
            }
        }

        /// <summary>
        /// Writes the backing fields through ref and raises both property names itself, so both are
        /// raised even when nothing changed. A timestamp fills the date and the time. A date field
        /// fills only the date and leaves the time as it was. Any other type, or null, leaves both
        /// untouched.
        /// </summary>
        private void SetDate(ref string date, ref string time, string dateName, string timeName, IPrimitiveField field)
        {
            switch (field)
            {
                case ITimestampField timestampField:
                    date = timestampField.Value.ToDateDisplayValue();
                    time = timestampField.Value.ToTimeDisplayValue();
                    break;
                case IDateField dataField:
                    date = dataField.Value.ToDateDisplayValue();
                    break;
            }

            RaisePropertyChanged(dateName);
            RaisePropertyChanged(timeName);
        }

        #region Event handlers

        private void OnSignaturePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Command states depend on the Signature's properties

            if (e.PropertyName == nameof(Signature.HasValue))
            {
                RaiseCommandChanges();
            }
        }

        #endregion

        private string GetTitle()
        {
            return _field?.Label.Value ?? Resources.DataModel_SignatureTitle;
        }

        /// <summary>
        /// Goes through the dispatch service so the command and CanEdit notifications are raised on
        /// the UI context. _okCommand stays null until OkCommand is first read, hence the null
        /// check.
        /// </summary>
        private void RaiseCommandChanges()
        {
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                _okCommand?.RaiseCanExecuteChanged();
                CloseCommand?.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(CanEdit));
            });
        }

        #region View model enhancements

        private void TitleLabelOnValueChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(() => Title = GetTitle());
        }

        private void PromptLabelOnValueChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                RaisePropertyChanged(nameof(PromptLabel));
            });
        }

        /// <summary>
        /// Detaches every handler attached in OnShown; otherwise the field's label events would
        /// keep calling into a closed dialog.
        /// </summary>
        public override void OnClosed()
        {
            Signature.PropertyChanged -= OnSignaturePropertyChanged;

            if (_field != null)
            {
                _field.Label.ValueChanged -= TitleLabelOnValueChanged;
                _field.PromptLabel.ValueChanged -= PromptLabelOnValueChanged;
            }

            base.OnClosed();
        }

        #endregion
    }
}
