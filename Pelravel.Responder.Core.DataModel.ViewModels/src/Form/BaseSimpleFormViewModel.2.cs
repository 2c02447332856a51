/*
 * Drives a single-page wizard form bound to a form model of type T. Navigation passes the form in,
 * and Initialise closes any previous form and opens the new one. GenerateFields turns the
 * subclass's GetFormFields list into field or section view models built through the context's
 * factories. Submit runs OnSubmitting, then calls the subclass's OnSubmit when IsComplete holds
 * and opens magic mode otherwise. Section added and removed messages from the shared messenger are
 * filtered by IsFormMessage and forwarded as node IDs to registered focus listeners, while the
 * busy flag re-queries the submit command and Destroy unsubscribes, tears down the context's
 * tracker and magic mode, and closes the form.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.ViewModels.ChangeTracking;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public abstract partial class BaseSimpleFormViewModel<T> : BaseWizardItemViewModel, ISimpleFormViewModel
        where T : IEditableForm
    {
        #region Fields

        /// <summary>
        /// Callbacks that receive the ID of the node to focus after a section of this form is added
        /// or removed; filled through RegisterForFocusRequest.
        /// </summary>
        private readonly List<Action<string>> _focusListeners = new List<Action<string>>();
        private IList<IBaseFieldViewModel> _fields;
        private bool _isBusy;
        private string _busyMessage;
        private ActionCommand _submitCommand;
        private ActionCommand _closeCommand;

        #endregion

        protected abstract IEnumerable<IField> GetFormFields(T form);
        
        #region Constructors

        protected BaseSimpleFormViewModel(ILogger<BaseSimpleFormViewModel<T>> logger, IFormViewModelContext formViewModelContext)
        {
            // A fresh GUID per instance, so two view models for the same form still get different
            // IDs.
            ID = Guid.NewGuid().ToString();
            Logger = logger;
            Context = formViewModelContext;
            
            // These subscriptions last for the object's whole life and are paired with the
            // Unsubscribe calls in Destroy; the handlers ignore messages that IsFormMessage
            // rejects.
            Context.UiContext.Messenger.Subscribe<FormSectionAddedMessage>(OnSectionAdded);
            Context.UiContext.Messenger.Subscribe<FormSectionRemovedMessage>(OnSectionRemoved);
        }
        
        #endregion
        #region Properties

        public string ID { get; }
        public string AutomationId => Form?.Label;
        public IMagicModeViewModel MagicMode => Context.FormMagicMode;

        public IFieldChangeTrackerViewModel FieldChangeTracker => Context.FieldChangeTracker;
        public IBaseDataError ErrorInfo { get; private set; }

        /// <summary>
        /// The form is the root of its node tree, so it has no parent node.
        /// </summary>
        public ICompositeNodeViewModel Parent => null;
        public ILogger Logger { get; }
        public IFormViewModelContext Context { get; }
        public T Form { get; private set; }
        /// <summary>
        /// Returns the same list as Fields, so it is null until fields are assigned.
        /// </summary>
        public IEnumerable<IFormContentViewModel> DisplayableContent => _fields;

        public virtual string SubmitButtonLabel => Resources.Infrastructure_Create;

        public bool IsBusy
        {
            get => _isBusy;
            protected set
            {
                // OnIsBusyChanged runs only when SetProperty returns true, so setting the same
                // value twice does not re-query the submit command.
                if (SetProperty(ref _isBusy, value))
                {
                    OnIsBusyChanged();
                }
            }
        }

        public string BusyMessage
        {
            get => _busyMessage;
            private set => SetProperty(ref _busyMessage, value);
        }

        /// <summary>
        /// Created on first access; CanSubmit is the can-execute check, so subclasses gate
        /// submission by overriding it.
        /// </summary>
        public ActionCommand SubmitCommand => _submitCommand ?? (_submitCommand = new ActionCommand(Submit, CanSubmit));
        public override ActionCommand CloseCommand => _closeCommand ?? (_closeCommand = new ActionCommand(Close));

        public IList<IBaseFieldViewModel> Fields
        {
            get => _fields;
            private set => SetProperty(ref _fields, value);
        }
        
        #endregion

        #region Methods

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            // The navigation parameters must carry the form under the key "Form".
            Initialise(p.Get<T>("Form"));
        }

        public virtual void Initialise(T newForm, bool activateNewForm = true, bool deactivateOldForm = true)
        {
            // object.Equals handles nulls, so re-initialising with the current form does nothing:
            // Initialise(a) twice opens a once, while Initialise(null) only closes the current
            // form.
            if (!Equals(Form, newForm))
            {
                if (Form != null)
                {
                    // The old form is closed before the new one is opened, with deactivateOldForm
                    // passed through.
                    OnCloseForm(deactivateOldForm);
                }
                if (newForm != null)
                {
                    OnInitialiseForm(newForm, activateNewForm);
                }
                // MagicMode and FieldChangeTracker read through Context, so bindings are told to
                // re-read them after the form switch.
                RaiseContextChanges();
            }
        }

        private void RaiseContextChanges()
        {
            RaisePropertyChanged(nameof(MagicMode));
            RaisePropertyChanged(nameof(FieldChangeTracker));
        }

        protected virtual IList<IBaseFieldViewModel> GenerateFields(T form)
        {
            // Keeps the order of GetFormFields; ToList runs the factories once, so each view model
            // is created and initialised a single time.
            return GetFormFields(form).Select(CreateAndInitializeFieldViewModel).ToList();
        }

        protected IBaseFieldViewModel CreateAndInitializeFieldViewModel(IField field)
        {
            // Sections go to the section factory and all other fields to the field factory; the
            // two factories take the parent and the context in opposite order.
            var viewModel = field is ISection section
                ? Context.SectionViewModelFactory.CreateViewModel(section, Context, this)
                : Context.FieldViewModelFactory.CreateViewModel(field, this, Context);

            // Init runs before the view model is returned, so callers receive an initialised view
            // model.
            viewModel.Init();
            return viewModel;
        }

        public virtual bool CanSubmit()
        {
            return true;
        }

        /// <summary>
        /// OnSubmitting runs first on both paths, so a subclass can prepare values before
        /// IsComplete is checked.
        /// </summary>
        public void Submit()
        {
            OnSubmitting();
            if (IsComplete)
            {
                OnSubmit();
            }
            else
            {
                // An incomplete form is not submitted; the user is sent to magic mode instead.
                OnShowMagicMode();
            }
        }
        protected abstract void OnSubmit();

        protected virtual void OnSubmitting()
        {
        }
        
        protected virtual void OnShowMagicMode()
        {
            // Opens at the stage covering all mandatory fields; does nothing when the context has
            // no magic mode.
            MagicMode?.Open(CompletenessStage.AllMandatoryFields);
        }

        public virtual void Close()
        {
             // Closes the whole wizard through the dialog service, not only this page.
             Context.DialogService.CloseWizard();
        }
        
        private void OnIsBusyChanged()
        {   
            // The getter builds the command if needed, so a live command is notified and the view
            // re-evaluates CanSubmit.
            SubmitCommand?.RaiseCanExecuteChanged();
        }

        protected void SetIsBusy(string message = null)
        {
            // The message is set before IsBusy so the busy notification already sees the new text;
            // a null message means busy without text.
            BusyMessage = message;
            IsBusy = true;
        }

        protected void ResetIsBusy()
        {
            BusyMessage = null;
            IsBusy = false;
        }
        
        /// <summary>
        /// After a removal the parent node ID is sent, because the removed section can no longer
        /// take focus.
        /// </summary>
        private void OnSectionRemoved(FormSectionRemovedMessage message)
        {
            if (IsFormMessage(message))
            {
                _focusListeners?.ForEach(x => x.Invoke(message.ParentNodeId));
            }
        }

        /// <summary>
        /// After an addition the new section's own ID is sent so that section can take focus.
        /// </summary>
        private void OnSectionAdded(FormSectionAddedMessage message)
        {
            if (IsFormMessage(message))
            {
                _focusListeners?.ForEach(x => x.Invoke(message.SectionId));
            }
        }

        public void RegisterForFocusRequest(Action<string> action)
        {
            _focusListeners.TryAdd(action);
        }

        #endregion
        
        /// <summary>
        /// After the base teardown it stops listening for section messages, destroys the context's
        /// tracker and magic mode, and raises their change so bindings re-read them before the form
        /// is closed with deactivation.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            Context.UiContext.Messenger.Unsubscribe<FormSectionAddedMessage>(OnSectionAdded);
            Context.UiContext.Messenger.Unsubscribe<FormSectionRemovedMessage>(OnSectionRemoved);
            
            Context.FieldChangeTracker?.Destroy();
            Context.FormMagicMode?.Destroy();
            RaiseContextChanges();
            OnCloseForm(true);
        }
    }
}
