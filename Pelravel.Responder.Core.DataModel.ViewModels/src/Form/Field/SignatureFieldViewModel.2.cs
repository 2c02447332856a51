/*
 * Drives a signature form field and the dialog that captures it. The field view model loads the
 * stored value into a bindable signature scaled to a small preview box. It also exposes a command
 * that opens the dialog through OpenSignatureFieldDialog. The dialog reads the field, callback and
 * empty-signature flag from its navigation parameters in OnShown and subscribes to signature and
 * label changes, which OnClosed must undo. The dialog is read-only while the field already holds a
 * valid signature, until Clear unlocks it. OK writes the captured value back to the field, closes
 * the dialog and then runs the callback.
 */
using System;
using System.ComponentModel;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Signature;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class SignatureFieldViewModel : BasePrimitiveFieldViewModel<SignatureValue?, ISignatureField>
    {
        private ActionCommand _showSignatureDialogCommand;

        /// <summary>
        /// 240 by 135 is a 16:9 box, the same ratio as the dialog's 608 by 342 bounds.
        /// </summary>
        private const double BoundsWidth = 240;
        private const double BoundsHeight = 135;

        public SignatureFieldViewModel(ISignatureField primitiveField, IBindableSignatureValue bindableSignatureValue,
            ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
            : base(primitiveField, parentViewModel, formViewModelContext)
        {
            Signature = bindableSignatureValue;
            Signature.Update(Value, BoundsWidth, BoundsHeight);
        }

        public IBindableSignatureValue Signature { get; }

        /// <summary>
        /// The command is created lazily, so OnVisualStateChanged only notifies it once something
        /// has read this property.
        /// </summary>
        public ActionCommand ShowSignatureDialogCommand => _showSignatureDialogCommand ??= new ActionCommand(
            ShowSignatureDialog,
            CanShowSignatureDialog);

        public bool HasValidSignature => Signature.HasValue;

        private bool CanShowSignatureDialog()
        {
            return IsEditable;
        }

        private void ShowSignatureDialog()
        {
            Context.DialogService.OpenSignatureFieldDialog(Field);
        }

        protected override void OnVisualStateChanged()
        {
            base.OnVisualStateChanged();

            // CanShowSignatureDialog reads IsEditable, which can change with the visual state, so
            // the command is told to re-query.
            _showSignatureDialogCommand?.RaiseCanExecuteChanged();
        }

        protected override void LoadFromModel()
        {
            base.LoadFromModel();

            // This refreshes the bindable signature from the model value, then notifies
            // HasValidSignature because it reads Signature.HasValue.
            Signature?.Update(Value, BoundsWidth, BoundsHeight);
            RaisePropertyChanged(nameof(HasValidSignature));
        }
    }

    public class SignatureFieldDialogViewModel : BaseDialogViewModel
    {
        private readonly IUiContext _context;
        private ISignatureField _field;
        private ActionCommand _okCommand;
        private ActionCommand _clearCommand;
        private bool _canEdit;

        // Dialog bounds for 16:9 setting
        private const double BoundsWidth = 608;
        private const double BoundsHeight = 342;

        private Action _signatureCapturedCallback;

        /// <summary>
        /// When true, OK stays disabled until Signature reports a value.
        /// </summary>
        private bool _disallowEmptySignature;

        private string _courtName;
        private string _courtDate;
        private string _courtTime;
        private string _respondDate;
        private string _respondTime;

        public SignatureFieldDialogViewModel(ILogger<BaseDialogViewModel> logger, IBindableSignatureValue bindableSignatureValue, IUiContext context) : base(logger)
        {
            _context = context;

            Title = Resources.DataModel_SignatureTitle;
            IsPublicFacing = true;
            Signature = bindableSignatureValue;
        }

        public IBindableSignatureValue Signature { get; }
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

        public ActionCommand OkCommand => _okCommand ??= new ActionCommand(Ok, CanOk);
        public ActionCommand ClearCommand => _clearCommand ??= new ActionCommand(Clear);

        private void Clear()
        {
            // Clearing is the only step that unlocks a dialog opened on a field that already held
            // a valid signature.
            _canEdit = true;
            Signature.Clear();
            RaiseCommandChanges();
        }

        private bool CanOk()
        {
            // For example, on an empty field with DisallowEmptySignature false, _canEdit is true,
            // so OK is enabled with no strokes; with the flag true it waits for
            // Signature.HasValue.
            return _canEdit && (Signature.HasValue || !_disallowEmptySignature);
        }

        private void Ok()
        {
            // The value is stored in the field and the dialog closed before the callback runs, so
            // the callback sees the saved signature.
            var value = Signature.ToSignatureValue();
            _field?.SetValueFromEdit(value);
            Close();

            _signatureCapturedCallback?.Invoke();
        }

        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);

            // These keys are the ones OpenSignatureFieldDialog sets.
            _field = p.Get<ISignatureField>("Field");
            _signatureCapturedCallback = p.Get<Action>("Callback");
            // A field that already has a valid signature opens read-only; with no field at all,
            // editing is allowed.
            _canEdit = _field is null || !_field.Value.HasValidSignature();
            _disallowEmptySignature = p.Get<bool>("DisallowEmptySignature");
            Title = GetTitle();

            Signature.Update(_field?.Value, BoundsWidth, BoundsHeight);
            // This handler, like the label handlers below, is detached in OnClosed. Without that,
            // the field and signature would keep this dialog referenced and keep updating it.
            Signature.PropertyChanged += OnSignaturePropertyChanged;
            RaiseCommandChanges();
            if (_field is not null)
            {
                _field.Label.ValueChanged   += TitleLabelOnValueChanged;
                _field.PromptLabel.ValueChanged += PromptLabelOnValueChanged;
            }

            // Court details are filled only when the field is bound to the workflow filing date.
            // Otherwise, the court properties are not touched.
            if (_field is IBoundPrimitiveField bf)
            {
                var wf = bf.WorkflowBinding;
                if (wf is not null && wf.Item == WorkflowBindingItem.FilingDate)
                {
                    // If the root node is not a workflow-bound form, every lookup yields null. The
                    // court name becomes null and neither date field is assigned.
                    var fd = _field.RootNode as IWorkflowBoundForm;
                    var cnf = fd?.GetWorkflowField(WorkflowBindingItem.CourtName);
                    var crf = fd?.GetWorkflowField(WorkflowBindingItem.CourtRunDate);
                    var rdf = fd?.GetWorkflowField(WorkflowBindingItem.CourtResponseDate);

                    CourtName = cnf?.ToDisplayValue();
                    SetDate(ref _courtDate, ref _courtTime, nameof(CourtDate), nameof(CourtTime), crf);
                    SetDate(ref _respondDate, ref _respondTime, nameof(RespondDate), nameof(RespondTime), rdf);
                }
            }
        }

        /// <summary>
        /// This writes the backing fields by ref, bypassing SetProperty, so both names are raised
        /// explicitly even when nothing was assigned. A date-only field leaves the time as it was.
        /// </summary>
        private void SetDate(ref string date, ref string time, string dateName, string timeName, IPrimitiveField field)
        {
            if (field is ITimestampField tf)
            {
                date = tf.Value.ToDateDisplayValue();
                time = tf.Value.ToTimeDisplayValue();
            }
            else if (field is IDateField df)
            {
                date = df.Value.ToDateDisplayValue();
            }

            RaisePropertyChanged(dateName);
            RaisePropertyChanged(timeName);
        }

        private void OnSignaturePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IBindableSignatureValue.HasValue))
            {
                RaiseCommandChanges();
            }
        }

        private string GetTitle()
        {
            return _field?.Label.Value ?? Resources.DataModel_SignatureTitle;
        }

        private void RaiseCommandChanges()
        {
            // Command and CanEdit notifications are queued through DispatchService.InvokeAsync
            // rather than raised inline by whichever event triggered them.
            _context.DispatchService.InvokeAsync(() =>
            {
                OkCommand?.RaiseCanExecuteChanged();
                CloseCommand?.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(CanEdit));
            });
        }

        private void TitleLabelOnValueChanged(object sender, EventArgs e)
        {
            _context.DispatchService.InvokeAsync(() => Title = GetTitle());
        }

        private void PromptLabelOnValueChanged(object sender, EventArgs e)
        {
            _context.DispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(PromptLabel)));
        }

        public override void OnClosed()
        {
            // These detach exactly the handlers OnShown attached.
            Signature.PropertyChanged -= OnSignaturePropertyChanged;
            if (_field is not null)
            {
                _field.Label.ValueChanged -= TitleLabelOnValueChanged;
                _field.PromptLabel.ValueChanged -= PromptLabelOnValueChanged;
            }

            base.OnClosed();
        }
    }
}
