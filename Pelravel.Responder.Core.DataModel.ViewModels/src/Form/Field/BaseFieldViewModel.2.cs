/*
 * Two layered base view models expose a form field to the UI. The generic layer subscribes to the
 * field's value, mode, completion and label events, defers each through the UI dispatch service,
 * and copies the field's visibility, editability, requirement, blocked, valid and complete flags
 * into the non-generic layer's observable properties. The non-generic layer owns an error-info
 * object, refreshes error counts when it reports changes, and raises IsVisibleForReadOnly when
 * visual state changes. Destroy detaches the handlers that the constructors attach.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public abstract class BaseFieldViewModel<TField> : BaseFieldViewModel, IBaseFieldViewModel<TField>
    where TField : IField
{
    private string _unrepresentableValue;
    private string _labelOverride;

    protected BaseFieldViewModel(TField field, ICompositeNodeViewModel parentVm,
        IFormViewModelContext formViewModelContext)
        : base(parentVm, formViewModelContext, new BaseFieldDataErrorViewModel(formViewModelContext, field))
    {
        Field = field;
        // Captured once from the field here; after construction it changes only through the
        // protected setter.
        _unrepresentableValue = field.UnrepresentableValue;

        Field.ValueChanged += OnFieldValueChanged;
        Field.ModeChanged += OnFieldModeChanged;
        Field.CompleteStatusChanged += OnCompleteStatusChanged;

        // The label is an observable value of its own, so it needs its own subscription, which
        // Destroy removes.
        Field.Label.ValueChanged += OnLabelChanged;

        // hack to initialize state
        OnFieldModeChanged();
        // These direct calls run synchronously, unlike the event-driven ones, so the flags match
        // the field before any binding reads them. OnFieldCompleteStatusChanged is virtual, so a
        // derived override runs before the derived constructor body.
        OnFieldCompleteStatusChanged();
    }

    private void OnLabelChanged(object sender, EventArgs e)
    {
        // Each field event handler defers its work through InvokeAsync, so property notifications
        // go through the UI dispatch service rather than the thread that raised the event.
        Context.UiDispatchService.InvokeAsync(() => { RaisePropertyChanged(nameof(Label)); });
    }

    private void OnCompleteStatusChanged(object sender, EventArgs e)
    {
        Context.UiDispatchService.InvokeAsync(OnFieldCompleteStatusChanged);
    }

    private void OnFieldValueChanged(object sender, EventArgs e)
    {
        Context.UiDispatchService.InvokeAsync(OnFieldValueChanged);
    }

    private void OnFieldModeChanged(object sender, EventArgs e)
    {
        Context.UiDispatchService.InvokeAsync(OnFieldModeChanged);
    }

    protected virtual void OnFieldValueChanged()
    {
        // With no change tracker in the context, the null-conditional call does nothing.
        Context.FieldChangeTracker?.NotifyFieldValueChanged(this);
    }

    /// <summary>
    /// This parameterless overload is the one the method group in InvokeAsync resolves to, and it
    /// is also called directly by the constructor.
    /// </summary>
    private void OnFieldModeChanged()
    {
        IsVisible = Field.IsVisible;
        IsEditable = Field.IsEditable;
        IsRequired = Field.IsRequired;
    }

    /// <summary>
    /// Field interface
    /// </summary>
    public TField Field { get; }

    public override string Name => Field.Name;

    /// <summary>
    /// A null, empty or whitespace override falls back to the field label; for example an override
    /// of two spaces yields Field.Label.Value.
    /// </summary>
    public override string Label => string.IsNullOrWhiteSpace(LabelOverride) ? Field.Label.Value : LabelOverride;

    public string LabelOverride
    {
        get => _labelOverride;
        set
        {
            if (SetProperty(ref _labelOverride, value))
            {
                // Label is derived from LabelOverride, so bindings to Label need their own
                // notification.
                RaisePropertyChanged(nameof(Label));
            }
        }
    }

    public string UnrepresentableValue
    {
        get => _unrepresentableValue;
        protected set => SetProperty(ref _unrepresentableValue, value);
    }

    protected virtual void OnFieldCompleteStatusChanged()
    {
        IsBlocked = Field.IsBlocked;
        IsValid = Field.IsValid;
        IsComplete = Field.IsComplete;

        // Raised explicitly because the setters above only raise it when a flag actually changes,
        // and a derived IsVisibleForReadOnly may depend on other state.
        RaisePropertyChanged(nameof(IsVisibleForReadOnly));
    }

    public override void Destroy()
    {
        // This will destroy the validation evaluation and call Validation Cleanup.
        base.Destroy();

        // Each handler attached in the constructor is removed here; leaving one attached keeps
        // this view model referenced from the field.
        Field.ValueChanged -= OnFieldValueChanged;
        Field.ModeChanged -= OnFieldModeChanged;
        Field.CompleteStatusChanged -= OnCompleteStatusChanged;
        
        Field.Label.ValueChanged -= OnLabelChanged;
    }
}

public abstract class BaseFieldViewModel : ViewModelBase, IBaseFieldViewModel
{
    private bool _isVisible;
    private bool _isEditable;
    private bool _isRequired;
    private bool _showRequired;

    private bool _isBlocked;
    private bool _isValid;
    private bool _isComplete;
    private bool _isSelected;
    private IBaseDataError _errorInfo;

    public abstract string Name { get; }
    public abstract string Label { get; }
    public abstract void CommitToModel();

    protected BaseFieldViewModel(ICompositeNodeViewModel parentVm, IFormViewModelContext formViewModelContext,
        BaseDataErrorViewModel errorInfo = null)
    {
        Parent = parentVm;
        Context = formViewModelContext;
        // A fresh GUID per instance, so the ID is not stable when a view model is recreated for
        // the same field.
        ID = Guid.NewGuid().ToString();

        // Default state
        _showRequired = true;
        // Visible and ShowRequired start true; the other flags start false until the generic
        // constructor copies the field's state.
        _isVisible = true;

        // Must follow the Context assignment, because the default error info is built from
        // Context.
        InitializeErrorInfo(errorInfo);
    }

    /// <summary>
    /// Get the form view model context to pass down to all children
    /// </summary>
    public IFormViewModelContext Context { get; }

    public virtual void Init()
    {
    }

    public virtual string ID { get; }

    public virtual string AutomationId => Name;
    public ICompositeNodeViewModel Parent { get; }

    public IBaseDataError ErrorInfo
    {
        get => _errorInfo;
        private set => SetProperty(ref _errorInfo, value);
    }

    /// <summary>
    /// Derived classes can override this; by default a hidden field cannot be selected.
    /// </summary>
    public virtual bool CanSelect => IsVisible;

    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }

    public bool IsVisible
    {
        get => _isVisible;
        protected set
        {
            if (SetProperty(ref _isVisible, value))
            {
                OnVisualStateChanged();
            }
        }
    }

    /// <summary>
    /// Default to IsVisible, Derived view models can add logic that has no effect on validation but affects ReadOnly mode.
    /// </summary>
    public virtual bool IsVisibleForReadOnly => IsVisible;

    public bool IsEditable
    {
        get => _isEditable;
        set
        {
            if (SetProperty(ref _isEditable, value))
            {
                OnVisualStateChanged();
            }
        }
    }

    public bool IsRequired
    {
        get => _isRequired;
        protected set
        {
            if (SetProperty(ref _isRequired, value))
            {
                OnVisualStateChanged();
                // Unlike the other flags, a change here also refreshes the error counts.
                OnErrorCountChanged();
            }
        }
    }

    public bool ShowRequired
    {
        get => _showRequired;
        set
        {
            if (SetProperty(ref _showRequired, value))
            {
                OnVisualStateChanged();
            }
        }
    }

    public bool IsBlocked
    {
        get => _isBlocked;
        set
        {
            if (SetProperty(ref _isBlocked, value))
            {
                OnVisualStateChanged();
            }
        }
    }

    public bool IsValid
    {
        get => _isValid;
        set
        {
            if (SetProperty(ref _isValid, value))
            {
                OnVisualStateChanged();
            }
        }
    }

    public bool IsComplete
    {
        get => _isComplete;
        set
        {
            if (SetProperty(ref _isComplete, value))
            {
                OnVisualStateChanged();
            }
        }
    }

    protected void InitializeErrorInfo(BaseDataErrorViewModel errorInfo)
    {
        // Any previous error info is unsubscribed and destroyed first, so calling this again does
        // not leave stale handlers.
        DestroyErrorInfo();
        errorInfo ??= new BaseDataErrorViewModel(Context);
        ErrorInfo = errorInfo;
            
        // Initialized with this view model before the ErrorsChanged subscription is added.
        errorInfo.Initialize(this);

        ErrorInfo.ErrorsChanged += ErrorInfoOnErrorsChanged;
    }

    void DestroyErrorInfo()
    {
        if (ErrorInfo != null)
        {
            ErrorInfo.ErrorsChanged -= ErrorInfoOnErrorsChanged;
            ErrorInfo.Destroy();
        }
    }

    protected virtual void OnVisualStateChanged()
    {
        RaisePropertyChanged(nameof(IsVisibleForReadOnly));
    }

    public virtual void OnErrorCountChanged()
    {
        ErrorInfo?.RefreshErrorCounts();
    }

    private void ErrorInfoOnErrorsChanged(object sender, EventArgs e)
    {
        RaisePropertyChanged(nameof(IsVisibleForReadOnly));
        // Besides the read-only visibility notification, an error change always refreshes counts
        // through the overridable OnErrorCountChanged.
        OnErrorCountChanged();
    }

    public virtual void Destroy()
    {
        // Only the error info is released at this level; derived classes unsubscribe their own
        // events after calling this.
        DestroyErrorInfo();
    }
}
