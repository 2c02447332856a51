/*
 * Keeps form field view models in step with their field models in both directions.
 * BasePrimitiveFieldViewModel holds the shown Value, commits each change to the model and reloads
 * from the model when the field value changes. A single flag shared through RunUpdateAction stops
 * a model-to-view reload and a view-to-model commit from re-entering each other. Derived types add
 * what each kind of field needs: text kept beside the value, choice and code lists rebuilt when
 * the field's items change, a selected-code collection mirrored into a list value, yes/no labels
 * and nullability, and single-choice selection tied to Value. LoadFromModel is virtual and first
 * runs from the base constructor, before any derived constructor body.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Data;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

#nullable disable

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    /// <summary>
    /// Shows the field's list item choices as view models in a collection view sorted by Label, and
    /// rebuilds them whenever the field reports that its choices changed.
    /// </summary>
    public abstract class BaseListItemChoiceFieldViewModel<TValue, TField> : BasePrimitiveFieldViewModel<TValue, TField> where TField : IListItemChoiceFieldShared, IPrimitiveField<TValue>
    {
        /// <summary>
        /// Stays null until Codes is first read; EnsureCodesInitialized then creates it along with
        /// its collection view.
        /// </summary>
        private ObservableCollection<ListItemChoiceViewModel> _codes = null;
        /// <summary>
        /// The sorted view over _codes; each choice's validity or label event refreshes it, and
        /// Destroy destroys it.
        /// </summary>
        private ICollectionView _codeCollectionView = null;

        protected BaseListItemChoiceFieldViewModel(
          TField primitiveField,
          ILogger<BaseListItemChoiceFieldViewModel<TValue, TField>> logger,
          ICompositeNodeViewModel parentViewModel,
          IFormViewModelContext formViewModelContext)
          : base(primitiveField, logger, parentViewModel, formViewModelContext)
        {
            // Subscribed for the life of the view model and removed in Destroy.
            this.Field.ListItemChoicesChanged += new EventHandler(this.OnListItemChoicesChanged);
        }

        public ObservableCollection<ListItemChoiceViewModel> Codes
        {
            get
            {
                // Lazy: the first read builds the collection, its sorted view and its items, so an
                // unread Codes costs nothing.
                this.EnsureCodesInitialized();
                return this._codes;
            }
            private set => this.SetProperty<ObservableCollection<ListItemChoiceViewModel>>(ref this._codes, value, nameof(Codes));
        }

        private void OnListItemChoicesChanged(object sender, EventArgs e)
        {
            // The rebuild goes through the UI dispatcher, so the bound collection and its view are
            // changed there rather than on the thread that raised the event.
            this.Context.UiDispatchService.InvokeAsync(() => this.GenerateCodes());
        }

        private void EnsureCodesInitialized()
        {
            // The null check makes this run once; later reads return the same collection, and
            // regeneration reuses it instead of replacing it.
            if (this._codes != null)
                return;
            // _codes is assigned before GenerateCodes runs, so the Codes getter inside
            // GenerateCodes sees a non-null field and returns without starting initialization
            // again.
            this._codes = new ObservableCollection<ListItemChoiceViewModel>();
            // The view is created before any items are added, so the Label sort applies to the
            // first batch as well.
            this._codeCollectionView = this.Context.CollectionViewManager.GetDefaultView(this._codes);
            this._codeCollectionView.SortDescriptions.Add(new SortDescription("Label", SortDirection.Ascending));
            // Raised by hand because the backing field is set directly and the private setter is
            // bypassed.
            this.RaisePropertyChanged(nameof(Codes));
            this.GenerateCodes();
        }

        /// <summary>
        /// Destroys every current choice view model and builds a fresh one for each of the field's
        /// choices in model order; the collection view then shows them by Label.
        /// </summary>
        protected virtual void GenerateCodes()
        {
            this.ResetCodes();
            this.Codes.AddRange<ListItemChoiceViewModel>(Enumerable.Select<IListItemChoiceValue, ListItemChoiceViewModel>(this.Field.ListItemChoices, new Func<IListItemChoiceValue, ListItemChoiceViewModel>(this.CreateChoiceViewModel)));
        }

        private void ResetCodes()
        {
            // Each old choice is unsubscribed and destroyed before the clear, so no discarded view
            // model can still call back into this one.
            this.Codes.ForEach<ListItemChoiceViewModel>(new Action<ListItemChoiceViewModel>(this.DestroyChoiceViewModel));
            this.Codes.Clear();
        }

        private ListItemChoiceViewModel CreateChoiceViewModel(IListItemChoiceValue choiceValue)
        {
            ListItemChoiceViewModel c = new ListItemChoiceViewModel(choiceValue);
            // Both handlers are removed again in DestroyChoiceViewModel, which ResetCodes runs for
            // every item.
            c.ValidityChanged += new EventHandler(this.ChoiceValueOnValidityChanged);
            c.LabelChanged += new EventHandler(this.ChoiceValueOnLabelChanged);
            return c;
        }

        private void ChoiceValueOnValidityChanged(object sender, EventArgs e)
        {
            // A validity change alters no Label, but the view is still refreshed so that it is
            // evaluated again; the null check covers calls that come before the view exists.
            this.Context.UiDispatchService.InvokeAsync(() => this._codeCollectionView?.Refresh());
        }

        private void ChoiceValueOnLabelChanged(object sender, EventArgs e)
        {
            // The dispatched action first lets derived types update any selected-label text for
            // the changed choice, then refreshes the view, because a new Label can move the item
            // in the sort.
            this.Context.UiDispatchService.InvokeAsync(() =>
          {
              ListItemChoiceViewModel itemChoiceViewModel = sender as ListItemChoiceViewModel;
              this.UpdateSelectedLabels(itemChoiceViewModel);
              this._codeCollectionView?.Refresh();
          });
        }

        /// <summary>
        /// Does nothing here; derived types override it to react when a choice's label changes. The
        /// argument is the event sender cast with as, so it is null when the sender is of another
        /// type.
        /// </summary>
        protected virtual void UpdateSelectedLabels(
          ListItemChoiceViewModel listItemChoiceViewModel)
        {
        }

        private void DestroyChoiceViewModel(ListItemChoiceViewModel vm)
        {
            vm.ValidityChanged -= new EventHandler(this.ChoiceValueOnValidityChanged);
            vm.LabelChanged -= new EventHandler(this.ChoiceValueOnLabelChanged);
            vm.Destroy();
        }

        public override void Destroy()
        {
            // Teardown order: base first, then the choice view models with their handlers, then
            // the field subscription, and the collection view last.
            base.Destroy();
            this.ResetCodes();
            this.Field.ListItemChoicesChanged -= new EventHandler(this.OnListItemChoicesChanged);
            this._codeCollectionView?.Destroy();
        }
    }
}

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    /// <summary>
    /// Exposes a multiple-choice field's value, a collection of Code, as an editable SelectedCodes
    /// collection of CodeViewModel and writes user edits to that collection back into Value.
    /// </summary>
    public class BaseMultiSelectChoiceFieldViewModel<T> : BaseCodeFieldViewModel<ICollection<Code>, T> where T : class, IMultiselectChoiceField
    {
        private ObservableCollection<CodeViewModel> _selectedCodes;

        public BaseMultiSelectChoiceFieldViewModel(T multiselectChoiceField, ILogger<BaseMultiSelectChoiceFieldViewModel<T>> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
          : base(multiselectChoiceField, logger, parentViewModel, formViewModelContext)
        {
        }

        protected override void DispatchCodeBindingChanged()
        {
            base.DispatchCodeBindingChanged();
            // After the base handles the binding change, every selected code recomputes its
            // strings.
            this.SelectedCodes.ForEach<CodeViewModel>(x => x.SetStrings());
        }

        public ObservableCollection<CodeViewModel> SelectedCodes
        {
            // Replaced as a whole on each load from the model rather than changed in place, so
            // bindings receive a property change for the new instance.
            get => this._selectedCodes;
            private set => this.SetProperty<ObservableCollection<CodeViewModel>>(ref this._selectedCodes, value, nameof(SelectedCodes));
        }

        protected override void LoadFromModel()
        {
            // Also runs from the base constructor, so SelectedCodes is already built when
            // construction finishes.
            base.LoadFromModel();
            this.UpdateSelectedFromValue();
        }

        private void UpdateSelectedFromValue()
        {
            // The guard makes this rebuild a no-op when it happens during UpdateValueFromSelected,
            // so the collection the user is editing is not replaced in the middle of a change.
            this.RunUpdateAction(() =>
            {
                // The handler is detached from the old collection first; otherwise edits to a
                // discarded collection would still write Value.
                this.CleanupSelectedCodes();
                // A null field or a null value gives an empty collection, never a null one;
                // otherwise each Code is mapped in order, so three codes give three CodeViewModel
                // entries.
                this.SelectedCodes = this.Field?.Value != null ? new ObservableCollection<CodeViewModel>(Enumerable.Select<Code, CodeViewModel>(this.Field.Value, x => x.ToCodeViewModel(this.Field))) : new ObservableCollection<CodeViewModel>();
                this.SelectedCodes.CollectionChanged += new NotifyCollectionChangedEventHandler(this.SelectedCodesOnCollectionChanged);
            });
        }

        private void SelectedCodesOnCollectionChanged(
          object sender,
          NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove, move or reset writes the whole selection back, not just the changed
            // items.
            this.UpdateValueFromSelected();
        }

        private void UpdateValueFromSelected()
        {
            // Builds a new List of the selected codes in collection order and assigns it to Value,
            // whose setter commits it to the model; the shared guard blocks the reload that this
            // commit could otherwise cause.
            this.RunUpdateAction(() => this.Value = Enumerable.ToList<Code>(Enumerable.Select<CodeViewModel, Code>(this.SelectedCodes, x => x.Code)));
        }

        protected override CodeViewModel ToCodeViewModel(
          Code code,
          T field)
        {
            // A null code maps to null instead of a view model.
            return code != null ? code.ToCodeViewModel(field) : null;
        }

        private void CleanupSelectedCodes()
        {
            if (this.SelectedCodes == null)
                return;
            this.SelectedCodes.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.SelectedCodesOnCollectionChanged);
        }

        public override void Destroy()
        {
            base.Destroy();
            // The setter detaches nothing, so the handler stays on the last collection while the
            // property itself becomes null.
            this.SelectedCodes = null;
        }
    }
}

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public abstract partial class BaseMultiselectSuggestingTextFieldViewModel<TField> : MultiselectTextFieldViewModel where TField : IMultiselectSuggestingTextField
    {
        /// <summary>
        /// Kept with its own type so GenerateCodes can call GetCodes with it; the base only
        /// receives it as an IMultiselectTextField.
        /// </summary>
        private readonly TField _primitiveField;
        private ObservableCollection<string> _codes = null;

        protected BaseMultiselectSuggestingTextFieldViewModel(
          TField primitiveField,
          ILogger<BaseMultiselectSuggestingTextFieldViewModel<TField>> logger,
          ICompositeNodeViewModel parentViewModel,
          IFormViewModelContext formViewModelContext)
          : base(primitiveField, logger, parentViewModel, formViewModelContext)
        {
            // Must be assigned before GenerateCodes below, which reads it.
            this._primitiveField = primitiveField;
            this.GenerateCodes();
        }

        public ObservableCollection<string> Codes
        {
            get => this._codes;
            private set => this.SetProperty<ObservableCollection<string>>(ref this._codes, value, nameof(Codes));
        }

        /// <summary>
        /// Replaces Codes with the non-empty display strings of the field's non-null codes.
        /// Example: codes A shown as x, null, and B shown as an empty string give a collection with
        /// only x.
        /// </summary>
        protected virtual IEnumerable<Code> GetCodes(TField field) => field.Codes;

        private string GetDisplayValue(Code code) => code.GetDisplayValue(this._primitiveField.Select);

        protected void GenerateCodes()
        {
            IEnumerable<Code> nonNull = this.GetCodes(this._primitiveField).ToNonNull<Code>();
            // A new collection is assigned every time, so bindings see Codes change as a whole
            // instead of item by item.
            this.Codes = Enumerable.Select<Code, string>(nonNull, GetDisplayValue).Where<string>(displayValue => !string.IsNullOrEmpty(displayValue)).ToObservableCollection<string>();
        }
    }
}

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public abstract partial class BasePrimitiveFieldViewModel<TValue, TField> : 
      BaseFieldViewModel<TField>,
      IPrimitiveBaseFieldViewModel,
      IBaseFieldViewModel,
      INodeViewModel
      where TField : IPrimitiveField<TValue>
    {
        /// <summary>
        /// Local copy of the value; LoadFromModel in derived types keeps it in line with the model,
        /// and the Value setter pushes changes the other way.
        /// </summary>
        private TValue _value = default(TValue);
        private FieldDisplayValue _fieldDisplayValue;
        private string _displayValue;
        private string _readOnlyDisplayValue;
        /// <summary>
        /// The one re-entrancy flag that RunUpdateAction checks and sets; it is shared by every
        /// update action of the instance.
        /// </summary>
        private bool _isUpdating;
        private bool _hasFocus;

        protected BasePrimitiveFieldViewModel(
          TField primitiveField,
          ILogger<BasePrimitiveFieldViewModel<TValue, TField>> logger,
          ICompositeNodeViewModel parentViewModel,
          IFormViewModelContext formViewModelContext)
          : base(primitiveField, logger, parentViewModel, formViewModelContext)
        {
            // A virtual call from the constructor: overrides run before the derived class's
            // constructor body, so they see only field initializers, not values set in that body.
            this.LoadFromModel();
        }

        public TValue Value
        {
            get => this._value;
            set
            {
                // The model is written only when the value really changed; assigning an equal
                // value commits nothing.
                if (!this.SetProperty<TValue>(ref this._value, value, nameof(Value)))
                    return;
                this.CommitToModel();
            }
        }

        public string DisplayValue => this._displayValue;

        public string ReadOnlyDisplayValue => this._readOnlyDisplayValue;

        public bool HasFocus
        {
            get => this._hasFocus;
            set
            {
                if (!this.SetProperty<bool>(ref this._hasFocus, value, nameof(HasFocus)))
                    return;
                // Follows the same pattern: OnFocusChanged runs only on a real change of focus.
                this.OnFocusChanged();
            }
        }

        public override bool IsVisibleForReadOnly
        {
            get
            {
                // The nested conditionals amount to visible AND (validity OR requiredness OR
                // workflow binding), checked in that order and stopping at the first true one.
                // Example: a visible field that passes neither validity nor requiredness is shown
                // only when the workflow-binding check passes.
                return this.IsVisible && (!this.Context.ReadOnlyFormConfig.ShowPrimitiveFieldBasedOnValidity<TField>(this) ? (!this.Context.ReadOnlyFormConfig.ShowPrimitiveFieldBasedOnRequiredness<TField>(this) ? this.Context.ReadOnlyFormConfig.ShowPrimitiveFieldBasedOnWorkflowBinding<TField>(this) : true) : true);
            }
        }

        public override void CommitToModel() => this.SetModelValue(this.Value);

        /// <summary>
        /// Takes the value and its display strings from the field. The value is set without a
        /// commit, so loading never writes back to the model; an empty display value reads as the
        /// read-only configuration's empty-field text.
        /// </summary>
        protected virtual void LoadFromModel()
        {
            this.SetProperty<TValue>(ref this._value, this.Field.Value, nameof(Value));
            this._fieldDisplayValue = this.Field.ToFieldDisplayValue();
            this._displayValue = this._fieldDisplayValue.GetDisplayValue();
            this._readOnlyDisplayValue = string.IsNullOrEmpty(this._displayValue) ? this.Context.ReadOnlyFormConfig?.EmptyFieldDisplayValue : this._displayValue;
            this.RaisePropertyChanged(nameof(DisplayValue));
            this.RaisePropertyChanged(nameof(ReadOnlyDisplayValue));
        }

        /// <summary>
        /// Writes a value, or text typed by the user, into the field, which parses and validates it.
        /// </summary>
        protected void SetModelValue(object value) => this.Field.SetValueFromEdit(value);

        protected override void OnFieldValueChanged()
        {
            base.OnFieldValueChanged();
            // Every model-side change to the value leads to a reload of the view model's state.
            this.LoadFromModel();
        }

        protected virtual void OnFocusChanged()
        {
            // Only gaining focus is reported; losing it notifies nothing, and a missing
            // FormMagicMode is skipped.
            if (!this.HasFocus)
                return;
            this.Context.FormMagicMode?.NotifyFieldFocusChanged(this);
        }

        /// <summary>
        /// Runs the action only when no update is already in progress and ignores it otherwise, so
        /// a model-to-view load and a view-to-model commit cannot call each other in a loop.
        /// </summary>
        protected void RunUpdateAction(Action updateAction)
        {
            if (this._isUpdating)
                return;
            this._isUpdating = true;
            updateAction?.Invoke();
            this._isUpdating = false;
        }
    }
}

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public abstract partial class BasePrimitiveTextBoundFieldViewModel<TValue, TField> : BasePrimitiveFieldViewModel<TValue, TField> where TField : IPrimitiveField<TValue>
    {
        /// <summary>
        /// Edited text kept beside Value; the text is written to the model directly, not converted
        /// into Value here.
        /// </summary>
        private string _text;

        protected BasePrimitiveTextBoundFieldViewModel(
          TField primitiveField,
          ILogger<BasePrimitiveTextBoundFieldViewModel<TValue, TField>> logger,
          ICompositeNodeViewModel parentViewModel,
          IFormViewModelContext formViewModelContext)
          : base(primitiveField, logger, parentViewModel, formViewModelContext)
        {
            // Sets the text again after the base constructor has already loaded it, and raises
            // Text unconditionally.
            this.RefreshTextDisplay();
        }

        public string Text
        {
            get => this._text;
            set
            {
                if (!this.SetProperty<string>(ref this._text, value, nameof(Text)))
                    return;
                this.OnTextChanged();
            }
        }

        private void OnTextChanged()
        {
            // Guarded so that a reload caused by this model write cannot overwrite the text the
            // user is typing.
            this.RunUpdateAction(() => this.SetModelValue(this.Text));
        }

        protected override void LoadFromModel()
        {
            base.LoadFromModel();
            this.RunUpdateAction(() =>
          {
              // _text is set directly instead of through Text, so loading never calls
              // OnTextChanged and so never writes the text back to the model. No notification is
              // raised when the text is unchanged.
              string textToDisplay = this.GetTextToDisplay();
              if (!(this._text != textToDisplay))
                  return;
              this._text = textToDisplay;
              this.RaisePropertyChanged("Text");
          });
        }

        /// <summary>
        /// The field's value as text for editing.
        /// </summary>
        protected virtual string GetTextToDisplay() => this.Field.ToEditString();

        protected void RefreshTextDisplay()
        {
            // Unguarded and unconditional: always recomputes the text and raises Text, even during
            // an update or when nothing changed.
            this._text = this.GetTextToDisplay();
            this.RaisePropertyChanged("Text");
        }
    }
}

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public abstract class BaseRangeFieldViewModel : BasePrimitiveTextBoundFieldViewModel<IRangeValue, IRangeField>
    {
        protected BaseRangeFieldViewModel(
          IRangeField primitiveField,
          ILogger<BaseRangeFieldViewModel> logger,
          ICompositeNodeViewModel parentViewModel,
          IFormViewModelContext formViewModelContext)
          : base(primitiveField, logger, parentViewModel, formViewModelContext)
        {
        }

        public virtual string Watermark => null;

        /// <summary>
        /// Keeps the base notification on focus gain, then recomputes the shown text on every focus
        /// change, both gained and lost.
        /// </summary>
        protected override void OnFocusChanged()
        {
            base.OnFocusChanged();
            this.RefreshTextDisplay();
        }
    }
}

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class BaseSuggestingTextFieldViewModel<TField> : BaseCodeFieldViewModel<string, TField> where TField : class, ISuggestingTextField
    {
        public BaseSuggestingTextFieldViewModel(TField primitiveField, ILogger<BaseSuggestingTextFieldViewModel<TField>> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
          : base(primitiveField, logger, parentViewModel, formViewModelContext)
        {
        }

        public TextFieldTypeCase TextFieldTypeCase => this.Field.TextFieldTypeCase;

        /// <summary>
        /// Returns null when the code's view model is null or has an empty primary label, so codes
        /// that cannot be shown are dropped.
        /// </summary>
        protected override CodeViewModel ToCodeViewModel(Code code, TField field)
        {
            CodeViewModel codeViewModel = code.ToCodeViewModel(field);
            return string.IsNullOrEmpty(codeViewModel?.PrimaryLabel) ? null : codeViewModel;
        }
    }
}

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class BooleanFieldViewModel : BasePrimitiveFieldViewModel<bool?, IBooleanField>
    {
        /// <summary>
        /// True when the field has no default value; set in the constructor and again on each
        /// LoadFromModel.
        /// </summary>
        private bool _isNullable;

        public BooleanFieldViewModel(IBooleanField boolField, ILogger<BooleanFieldViewModel> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
          : base(boolField, logger, parentViewModel, formViewModelContext)
        {
            this.TrueLabel = new DynamicLabelViewModel(formViewModelContext.UiContext, boolField.TrueLabel);
            this.FalseLabel = new DynamicLabelViewModel(formViewModelContext.UiContext, boolField.FalseLabel);
            // Sets the field directly with no notification, after LoadFromModel has already set
            // the same value during the base constructor.
            this._isNullable = !boolField.HasDefaultValue();
        }

        public DynamicLabelViewModel TrueLabel { get; }

        public DynamicLabelViewModel FalseLabel { get; }

        public bool IsNullable
        {
            get => this._isNullable;
            set => this.SetProperty<bool>(ref this._isNullable, value, nameof(IsNullable));
        }

        protected override void LoadFromModel()
        {
            base.LoadFromModel();
            // Recomputed on every reload, so a default value added to or removed from the field
            // changes IsNullable.
            this.IsNullable = !this.Field.HasDefaultValue();
        }

        public override void Destroy()
        {
            base.Destroy();
            // The two label view models were created by this object, so it also destroys them,
            // after the base teardown.
            this.TrueLabel.Destroy();
            this.FalseLabel.Destroy();
        }
    }
}

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    /// <summary>
    /// Single choice field whose display Variant depends on how many codes the view shows; when the
    /// variant is not Multiple, each code's selection is tied to Value in both directions.
    /// </summary>
    public class ChoiceFieldViewModel : BaseChoiceFieldViewModel<IChoiceField>
    {
        private ChoiceFieldVariant _variant;

        public ChoiceFieldViewModel(
          IChoiceField choiceField,
          ILogger<ChoiceFieldViewModel> logger,
          ICompositeNodeViewModel parentViewModel,
          IFormViewModelContext formViewModelContext)
          : base(choiceField, logger, parentViewModel, formViewModelContext)
        {
        }

        public ChoiceFieldVariant Variant
        {
            get => this._variant;
            private set => this.SetProperty<ChoiceFieldVariant>(ref this._variant, value, nameof(Variant));
        }

        protected override void LoadFromModel()
        {
            base.LoadFromModel();
            // During the base constructor _variant still has its default value, so the first call
            // goes by that default.
            this.UpdateSelectedCode();
        }

        protected override void GenerateCodes()
        {
            // The old codes are unhooked under the variant they were hooked with, before the base
            // rebuilds the list and the variant is computed again.
            this.UnHookCodes();
            base.GenerateCodes();
            // Computed from the view's item count and the codes after the rebuild; HookCodes below
            // then uses this new variant.
            this.Variant = Data.CodeExtensions.CalculateChoiceFieldVariant(this.CodesCollectionView.Count, this.Codes);
            this.HookCodes();
        }

        private void UpdateSelectedCode()
        {
            if (this._variant == ChoiceFieldVariant.Multiple)
                return;
            // Clears only the first selected code and then selects the first code equal to Value,
            // so at most one code stays selected; a null Value with no matching code leaves
            // nothing selected.
            this.Codes?.FirstOrDefault<CodeViewModel>(x => x.IsSelected.GetValueOrDefault())?.SetIsSelectedWithoutRaiseToModel(false);
            this.Codes?.FirstOrDefault<CodeViewModel>(x => object.Equals(x.Code, this.Value))?.SetIsSelectedWithoutRaiseToModel(true);
        }

        private void UnHookCodes()
        {
            if (this._variant == ChoiceFieldVariant.Multiple)
                return;
            this.Codes?.ForEach<CodeViewModel>(new Action<CodeViewModel>(this.UnHookCode));
        }

        private void HookCodes()
        {
            // When the variant is Multiple, no code gets a handler and Value is not driven by
            // single selection.
            if (this._variant == ChoiceFieldVariant.Multiple)
                return;
            this.Codes?.ForEach<CodeViewModel>(new Action<CodeViewModel>(this.HookCode));
        }

        private void UnHookCode(CodeViewModel code)
        {
            code.IsSelectedChanged -= new EventHandler<CodeViewModel>(this.CodeOnIsSelectedChanged);
        }

        private void HookCode(CodeViewModel code)
        {
            // The starting selection is set before the handler is attached, so setting it cannot
            // come back as a user selection.
            code.SetIsSelectedWithoutRaiseToModel(object.Equals(code.Code, this.Value));
            code.IsSelectedChanged += new EventHandler<CodeViewModel>(this.CodeOnIsSelectedChanged);
        }

        private void CodeOnIsSelectedChanged(object sender, CodeViewModel code)
        {
            if (code.IsSelected.GetValueOrDefault())
            {
                // Selecting any code makes it the value, and the Value setter commits it to the
                // model.
                this.Value = code.Code;
            }
            else
            {
                // A code is deselected; Value is cleared only if it still holds that code.
                // Example: Value is B when A is deselected, so Value stays B.
                if (!object.Equals(this.Value, code.Code))
                    return;
                this.Value = null;
            }
        }

        public override void Destroy()
        {
            // Handlers are removed first, while the codes still exist, so teardown cannot fire
            // selection changes into Value.
            this.UnHookCodes();
            base.Destroy();
        }
    }
}
