/*
 * Two-layer base for form field view models. The non-generic class holds the UI state flags and
 * error info. Each flag raises a property change and the visual-state hook only when its value
 * really changes. The generic class attaches to a field model and copies its mode and completion
 * status into those flags at construction. It copies them again whenever the field raises
 * ModeChanged or CompleteStatusChanged, with every field event first sent to the UI dispatcher.
 * Destroy must be called to detach these handlers and tear down the error info.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
	/// <summary>
	/// Base Field View Model that connects directly to a Field.
	/// </summary>
	/// <typeparam name="TField">Field type to abstract</typeparam>
	public abstract class BaseFieldViewModel<TField> : BaseFieldViewModel, IBaseFieldViewModel<TField>
		where TField : IField
	{
		private string _unrepresentableValue;
		private string _labelOverride;

		protected BaseFieldViewModel(TField field, ILogger<BaseFieldViewModel<TField>> logger, ICompositeNodeViewModel parentVm, IFormViewModelContext formViewModelContext) 
			: base(logger, parentVm, formViewModelContext, new BaseFieldDataErrorViewModel(formViewModelContext, field))
		{
			Field = field;
			// Captured once here; field events do not update it, but subclasses can set it through
			// the protected setter.
			_unrepresentableValue = field.UnrepresentableValue;
			Field.ValueChanged += OnFieldValueChanged;
			Field.ModeChanged += OnFieldModeChanged;
			Field.CompleteStatusChanged += OnCompleteStatusChanged;
			Field.Label.ValueChanged += OnLabelChanged;
			// Both handlers are called directly, not dispatched, so the flags match the field as
			// soon as construction finishes.
			OnFieldModeChanged();
			OnFieldCompleteStatusChanged();
		}

		private void OnLabelChanged(object sender, EventArgs e)
		{
			Context.UiDispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(Label)));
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
			// With no FieldChangeTracker nothing is notified; overrides should call this base
			// method to keep the tracker informed.
			Context.FieldChangeTracker?.NotifyFieldValueChanged(this);
		}

		/// <summary>
		/// Update the visual state of the control when the Field Mode changes
		/// </summary>
		private void OnFieldModeChanged()
		{
			// Each setter raises OnVisualStateChanged only if its value differs, so unchanged
			// flags cause no notifications.
			base.IsVisible = Field.IsVisible;
			base.IsEditable = Field.IsEditable;
			base.IsRequired = Field.IsRequired;
		}

		/// <summary>
		/// Field this view model is abstracting
		/// </summary>
		public TField Field { get; }

		/// <summary>
		/// Expose the field name
		/// </summary>
		public override string Name => Field.Name;
		
		/// <summary>
		/// For example, an override of "  " is whitespace, so the field's own label is shown.
		/// </summary>
		public override string Label => string.IsNullOrWhiteSpace(LabelOverride) ? Field.Label.Value : LabelOverride;

		public string LabelOverride
		{
			get => _labelOverride;
			set
			{
				if (SetProperty(ref _labelOverride, value))
				{
					// Label is computed from the override, so its change must be raised too.
					RaisePropertyChanged(nameof(Label));
				}
			}
		}
		
		public string UnrepresentableValue
		{
			get => _unrepresentableValue;
			protected set => SetProperty(ref _unrepresentableValue, value);
		}

		/// <summary>
		/// Update the visual state when the field status changes
		/// </summary>
		protected virtual void OnFieldCompleteStatusChanged()
		{
			base.IsBlocked = Field.IsBlocked;
			base.IsValid = Field.IsValid;
			base.IsComplete = Field.IsComplete;
			base.HasInformation = Field.HasInformation;
			// Raised even when none of the four flags changed, because overrides of
			// IsVisibleForReadOnly may depend on other state.
			RaisePropertyChanged(nameof(IsVisibleForReadOnly));
		}

		public override void Destroy()
		{
			base.Destroy();
			// These four removals must mirror the constructor's subscriptions, or the field keeps
			// this view model alive and calling back.
			Field.ValueChanged -= OnFieldValueChanged;              
			Field.ModeChanged -= OnFieldModeChanged;
			Field.CompleteStatusChanged -= OnCompleteStatusChanged;
			Field.Label.ValueChanged -= OnLabelChanged;
		}
	}

	/// <summary>
	/// Base field ViewModel that does not know what Field it represents
	/// </summary>
	public abstract class BaseFieldViewModel : BaseLoggingViewModel, IBaseFieldViewModel
    {
	    /// <summary>
	    /// Every flag starts false except _isVisible and _showRequired, which the constructor sets
	    /// to true.
	    /// </summary>
	    private bool _isVisible;
	    private bool _isEditable;
	    private bool _isRequired;
	    private bool _showRequired;
	    private bool _isBlocked;
	    private bool _isValid;
	    private bool _isComplete;
	    private bool _hasInformation;
	    private bool _isSelected;
	    private IBaseDataError _errorInfo;

	    /// <summary>
	    /// Name given to the field in the form definition.  This is the value stored in the database and commonly used in
	    /// programatic Scripting.
	    /// </summary>
	    public abstract string Name { get; }

	    /// <summary>
	    /// The text that the View should show as the Field label.
	    /// </summary>
	    public abstract string Label { get; }

	    /// <summary>
	    /// This will facilitate pushing the latest values in the Field View to the model,  Usually used before Save, Validation, or navigation actions such as
	    /// completing the form.
	    /// </summary>
	    public abstract void CommitToModel();

	    /// <summary>
	    /// When errorInfo is null, a default BaseDataErrorViewModel is built from Context.
	    /// </summary>
	    protected BaseFieldViewModel(ILogger<BaseFieldViewModel> logger, ICompositeNodeViewModel parentVm, IFormViewModelContext formViewModelContext, BaseDataErrorViewModel errorInfo = null) 
            : base(logger, formViewModelContext.UiContext)
	    {
		    Parent = parentVm;
		    // Context must be set before InitializeErrorInfo, because the default error view model
		    // is created from it.
		    Context = formViewModelContext;
		    // A fresh GUID per instance, so the ID is unique but not stable across instances for
		    // the same field.
		    ID = Guid.NewGuid().ToString();
		    _showRequired = true;
		    _isVisible = true;
		    InitializeErrorInfo(errorInfo);
	    }

	    /// <summary>
	    /// The FieldViewModelContext that associates this view model with a single active form instance.
	    /// </summary>
	    public IFormViewModelContext Context { get; }

	    /// <summary>
	    /// Give the View Model a chance to initialize anything
	    /// </summary>
	    public virtual void Init()
	    {
		    
	    }

	    /// <summary>
	    /// String value used to uniquely identify this view model
	    /// </summary>
	    public virtual string ID { get; }

	    /// <summary>
	    /// Unique id for this field when it's needed for UI Automation
	    /// </summary>
	    public virtual string AutomationId => Name;

	    /// <summary>
	    /// View model that contains this view model
	    /// </summary>
	    public ICompositeNodeViewModel Parent { get; }

	    /// <summary>
	    /// Error info for this field control
	    /// </summary>
	    public IBaseDataError ErrorInfo
	    {
		    get => _errorInfo;
		    private set => SetProperty(ref _errorInfo, value);
	    }

	    /// <summary>
	    /// By default, the environmental logic will "select" the first selectable Field control for the user.
	    /// </summary>
	    public virtual bool CanSelect => IsVisible;

	    /// <summary>
	    /// True when the Field is selected to the current focus
	    /// </summary>
	    public bool IsSelected
	    {
		    get => _isSelected;
		    set {
			    // The hook runs only on a real change, never when the same value is assigned
			    // again.
			    if (SetProperty(ref _isSelected, value))
			    {
					OnIsSelectedChanged();
			    }
		    }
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
			    // Changing required state also refreshes nested error counts through
			    // OnErrorCountChanged.
			    if (SetProperty(ref _isRequired, value))
			    {
				    OnVisualStateChanged();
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

	    public bool HasInformation
	    {
		    get => _hasInformation;
		    set 
		    {
			    if (SetProperty(ref _hasInformation, value))
			    {
				    OnVisualStateChanged();
			    }
		    }
	    }

	    protected void InitializeErrorInfo(BaseDataErrorViewModel errorInfo)
	    {
		    // Any previous error info is unsubscribed and destroyed first, so re-initializing
		    // leaves no stale handler.
		    DestroyErrorInfo();
		    if (errorInfo == null)
		    {
			    errorInfo = new BaseDataErrorViewModel(Context);
		    }
		    ErrorInfo = errorInfo;
		    // The error view model is initialized with this owner before its ErrorsChanged event
		    // is subscribed.
		    errorInfo.Initialize(this);
		    ErrorInfo.ErrorsChanged += ErrorInfoOnErrorsChanged;
	    }

	    private void DestroyErrorInfo()
	    {
		    if (ErrorInfo != null)
		    {
			    ErrorInfo.ErrorsChanged -= ErrorInfoOnErrorsChanged;
				ErrorInfo.Destroy();
		    }
	    }

	    protected virtual void OnIsSelectedChanged()
	    {
		    
	    }

	    protected virtual void OnVisualStateChanged()
	    {
		    // The base hook only re-raises IsVisibleForReadOnly; overrides should call it to keep
		    // that property current.
		    RaisePropertyChanged(nameof(IsVisibleForReadOnly));
	    }

	    public virtual void OnErrorCountChanged()
	    {
		    // Does nothing if no error info is set.
		    ErrorInfo?.RefreshNestedErrorCounts();
	    }

	    private void ErrorInfoOnErrorsChanged(object sender, EventArgs e)
	    {
		    // An error change can alter what a read-only view shows, so IsVisibleForReadOnly is
		    // raised along with the count refresh.
		    RaisePropertyChanged(nameof(IsVisibleForReadOnly));
		    OnErrorCountChanged();
	    }

	    public virtual void Destroy()
	    {
		    // The base teardown releases only the error info; the generic subclass calls this
		    // before unsubscribing from its field.
		    DestroyErrorInfo();
	    }
    }
}
