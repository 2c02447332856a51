/*
 * Root of a form's view model tree. It holds the edited form, builds one field view model per form
 * field, and exposes the magic mode and change tracker taken from the shared form context.
 * Initialise swaps forms by closing the old one and initialising the new one, then re-announces
 * the context properties. Section added and removed messages from the messenger become focus
 * requests that are passed to the registered listeners. Destroy undoes those subscriptions and
 * tears down the context helpers before it closes the form.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.ViewModels.ChangeTracking;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form;

/// <summary>
/// This is the root parent ViewModel of any Form
/// </summary>
public abstract partial class BaseSimpleFormViewModel<T> : BaseLoggingViewModel, ISimpleFormViewModel, ICompositeNodeViewModel, IDestructible, IRequestFocus, IParameterizedViewModel<T> where T : IEditableForm
{
    private readonly List<Action<string>> _focusListeners = [];

    protected BaseSimpleFormViewModel(ILogger<BaseSimpleFormViewModel<T>> logger, IFormViewModelContext formViewModelContext) : base(logger, formViewModelContext.UiContext)
    {
        // A fresh GUID for each instance, so two view models over the same form still have
        // different IDs.
        ID = Guid.NewGuid().ToString();
        Logger = logger;
        Context = formViewModelContext;
        Context.UiContext.Messenger.Subscribe<FormSectionAddedMessage>(OnSectionAdded);
        Context.UiContext.Messenger.Subscribe<FormSectionRemovedMessage>(OnSectionRemoved);
    }
    public string ID { get; }

    public T Form { get; private set; }
    public string AutomationId => Form?.Label;
    public virtual string Name => Form?.Name;
    public bool IsVisible => true;
    public bool IsVisibleForReadOnly => true;
    public virtual bool IsComplete => Form?.IsComplete == true;

    public IMagicModeViewModel MagicMode => Context.FormMagicMode;
    public IFieldChangeTrackerViewModel FieldChangeTracker => Context.FieldChangeTracker;
    public IBaseDataError ErrorInfo { get; private set; }
    /// <summary>
    /// Null because this node is the top of the tree.
    /// </summary>
    public ICompositeNodeViewModel Parent => null;

    public ILogger Logger { get; }
    public IFormViewModelContext Context { get; }

    /// <summary>
    /// The same list as Fields, exposed as display content.
    /// </summary>
    public IEnumerable<IFormContentViewModel> DisplayableContent => _fields;

    private IList<IBaseFieldViewModel> _fields;

    public IList<IBaseFieldViewModel> Fields
    {
        get => _fields;
        private set => SetProperty(ref _fields, value);
    }

    public void RegisterForFocusRequest(Action<string> action)
    {
        _focusListeners.TryAdd(action);
    }

    public void Initialize(T model)
    {
        Initialise(model);
    }

    /// <summary>
    /// Equals handles null on either side. Passing the current form does nothing, and passing null
    /// only closes the current form. The two flags are handed on to the close and initialise steps.
    /// </summary>
    public void Initialise(T newForm, bool activateNewForm = true, bool deactivateOldForm = true)
    {
        // Perform initialisation only if the Form has actually changed
        if (!Equals(Form, newForm))
        {
            if (Form != null)
            {
                // Perform up-cleanup: only if we previously had an existing Form
                OnCloseForm(deactivateOldForm);
            }

            if (newForm != null)
            {
                // Perform down-initialisation
                OnInitialiseForm(newForm, activateNewForm);
            }

            // MagicMode and FieldChangeTracker are read through Context, so they are raised
            // explicitly for bindings to read them again.
            RaiseContextChanges();
        }
    }

    protected virtual ObservableCollection<IBaseFieldViewModel> GenerateFields(T form)
    {
        // Keeps the order of GetFormFields; each item is created and initialised before the next
        // one.
        return GetFormFields(form).Select(CreateAndInitializeFieldViewModel).ToObservableCollection();
    }

    protected abstract IEnumerable<IField> GetFormFields(T form);

    /// <summary>
    /// Takes the new form, activates it for editing when asked, and builds its error info and
    /// field view models.
    /// </summary>
    protected virtual void OnInitialiseForm(T form, bool activate)
    {
        Form = form;
        if (activate)
        {
            form.Activate(ActivationReason.Edit);
        }

        ErrorInfo = BaseNodeDataErrorViewModel.CreateFormDataError(Context, form, this);
        Fields = GenerateFields(form);
        RaisePropertyChanged(nameof(Form));
    }

    /// <summary>
    /// Destroys the field view models and the error info, and deactivates the form when asked.
    /// </summary>
    protected virtual void OnCloseForm(bool deactivate = true)
    {
        Fields?.ForEach(x => x.Destroy());
        Fields = null;
        ErrorInfo?.Destroy();
        ErrorInfo = null;
        if (deactivate)
        {
            Form?.Deactivate();
        }

        Form = default;
        RaisePropertyChanged(nameof(Form));
    }

    private bool IsFormMessage(BaseFormMessage message) => Equals(Form, message.RootNode);

    private IBaseFieldViewModel CreateAndInitializeFieldViewModel(IField field)
    {
        // Sections go to the section factory and all other fields to the field factory. Init runs
        // before the view model is added to the collection.
        IBaseFieldViewModel fieldViewModel = field is ISection section ? Context.SectionViewModelFactory.CreateViewModel(section, Context, this) : Context.FieldViewModelFactory.CreateViewModel(field, this, Context);
        fieldViewModel.Init();
        return fieldViewModel;
    }

    private void OnSectionRemoved(FormSectionRemovedMessage message)
    {
        if (IsFormMessage(message))
        {
            // On removal, focus is requested for NextFocusId from the message; on addition, for
            // the new section's ID. Only messages that pass IsFormMessage are forwarded.
            _focusListeners?.ForEach(x => x(message.NextFocusId));
        }
    }

    private void OnSectionAdded(FormSectionAddedMessage message)
    {
        if (IsFormMessage(message))
        {
            _focusListeners?.ForEach(x => x(message.SectionId));
        }
    }

    private void RaiseContextChanges()
    {
        RaisePropertyChanged(nameof(MagicMode));
        RaisePropertyChanged(nameof(FieldChangeTracker));
    }

    public virtual void Destroy()
    {
        Context.UiContext.Messenger.Unsubscribe<FormSectionAddedMessage>(OnSectionAdded);
        Context.UiContext.Messenger.Unsubscribe<FormSectionRemovedMessage>(OnSectionRemoved);
        // The context helpers are destroyed and their properties raised again. Only then does
        // OnCloseForm(true) close the form, with deactivation requested.
        Context.FieldChangeTracker?.Destroy();
        Context.FormMagicMode?.Destroy();
        RaiseContextChanges();
        OnCloseForm(true);
    }
}
