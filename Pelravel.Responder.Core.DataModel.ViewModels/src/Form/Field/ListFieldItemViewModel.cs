/*
 * Wraps one entry of a repeatable list as a view model whose label, title and subtitle follow the
 * entry's dynamic labels. The constructor subscribes to the title, the subtitle and the parent
 * list's item collection, so that text based on the entry's position is raised again whenever
 * entries are added, removed or moved. Destroy must undo these subscriptions, or the parent list
 * keeps this entry alive. Removing an entry either opens an association dialog, deletes at once,
 * or asks for confirmation; after a delete, the UI is asked to select a neighbouring entry.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    using System;
    using System.Linq;
    using System.Windows.Input;
    using Extensions;
    using Microsoft.Extensions.Logging;
    using Pelravel.Responder.Core.DataModel.Services.Form.Field;
    using Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;
    using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
    using Pelravel.Responder.Infrastructure.ViewModels.Logging;
    using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
    using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
    using Pelravel.Responder.Infrastructure.Util.Extensions;
    using Pelravel.Responder.Infrastructure.Util.Text;
    using Properties;

    public class ListFieldItemViewModel : FieldCollectionViewModel<IListFieldItem>, IFormNavigationRoot, ISelectable
    {
        private readonly IDynamicLabel _title;
        private readonly IDynamicLabel _subtitle;
        private readonly IListFieldViewModel _listParentVm;
        private ActionCommandBase _removeItemCommand;
        private ActionCommandBase _viewItemCommand;

        public ListFieldItemViewModel(
            IListFieldItem listFieldItem,
            ILogger<ListFieldItemViewModel> logger,
            IListFieldViewModel parent,
            IFormViewModelContext formViewModelContext) : base(listFieldItem, logger, parent, formViewModelContext)
        {
            _listParentVm = parent;
            _title = listFieldItem.Title;
            _subtitle = listFieldItem.Subtitle;

            // The depth of this entry in the node tree is computed once here and never recomputed.
            NestingLevel = listFieldItem.CalculateNodeNestingLevel();
            if (_title != null)
            {
                _title.ValueChanged += TitleOnValueChanged;
            }

            if (_subtitle != null)
            {
                _subtitle.ValueChanged += SubtitleOnValueChanged;
            }

            // Only entries shown inside a list section get their own add-new row, and that row
            // reuses the parent list's add command and label.
            if (IsSectionListItem)
            {
                AddNewViewmodel = new AddNewItemViewModel(Context.UiContext.DispatchService, _listParentVm);
            }

            // AutomationId and Label both depend on this entry's index in the parent's Items, so
            // they are raised again on every change to that collection.
            _listParentVm.Items.CollectionChanged += OnParentItemsChanged;
        }

        /// <summary>
        /// Built from the field name and the zero-based index in the parent's Items, so the third
        /// entry ends in -2.
        /// </summary>
        public override string AutomationId => $"{Field.Name}-{_listParentVm.Items.IndexOf(this)}";

        public override System.Collections.Generic.IEnumerable<IFormContentViewModel> DisplayableContent
        {
            get
            {
                // Inside a list section the error summary comes first, then the child fields, then
                // the add-new row when one exists.
                if (Parent is ListSectionViewModel)
                {
                    yield return ErrorInfo;
                }

                foreach (var f in Fields)
                {
                    yield return f;
                }

                if (AddNewViewmodel != null)
                {
                    yield return AddNewViewmodel;
                }
            }
        }

        public int NestingLevel { get; }

        public override string Label
        {
            get
            {
                // A non-empty title wins; otherwise the placeholder is formatted with the base
                // label and the one-based position, so the third entry passes 3.
                if (!string.IsNullOrEmpty(_title?.Value))
                {
                    return _title.Value;
                }

                return string.Format(Resources.DataModel_ListItemPlaceholderWithPosition, base.Label, _listParentVm.Items.IndexOf(this) + 1);
            }
        }

        public string Title => _title?.Value;

        public string Subtitle => _subtitle?.Value;

        /// <summary>
        /// The command is created lazily on first access, and its CanExecute reads CanRemoveItem;
        /// RaiseRemoveItemCanExecuteChanged does nothing until the command exists.
        /// </summary>
        public ICommand RemoveItemCommand => _removeItemCommand ?? (_removeItemCommand = CreateCommand(UserAction.RemoveItem, RemoveItem, () => CanRemoveItem));


        /// <summary>
        /// override for specifics.
        /// </summary>
        public virtual bool CanRemoveItem => IsEditable;

        protected void RaiseRemoveItemCanExecuteChanged()
        {
            _removeItemCommand?.RaiseCanExecuteChanged();
        }

        public ICommand ViewItemCommand => _viewItemCommand ?? (_viewItemCommand = CreateCommand(UserAction.ViewItem, ViewItem));

        public AddNewItemViewModel AddNewViewmodel { get; }

        public bool IsSectionListItem => Parent is ListSectionViewModel;

        /// <summary>
        /// Indicates that this item has is visible for read only. For list items with all invisible contents,
        /// read only display will be empty, so we need to exclude them.
        /// </summary>
        public override bool IsVisibleForReadOnly
        {
            get
            {
                // A hidden entry is never shown read-only. A visible entry with no
                // read-only-visible field is shown only when empty list items are configured to
                // show, or else when ShowEmptyFieldWithErrors accepts it.
                if (IsVisible)
                {
                    if (!Context.ReadOnlyFormConfig.ShowEmptyListItems
                        && !Fields.Any(x => x.IsVisibleForReadOnly))
                    {
                        return Context.ReadOnlyFormConfig.ShowEmptyFieldWithErrors(this);
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private void RemoveItem()
        {
            // An entry with any non-null association opens the association-aware delete dialog,
            // which performs the delete itself if the user confirms.
            if (Field.Associations.ToNonNullList().Any())
            {
                Context.DialogService.OpenListItemChoiceDeleteDialog(this);
            }
            else if (Field.IsDefault) // make a distinction based on if we have any values to avoid popup for what is a pointless interaction.
            {
                // delete the item without confirmation dialog as there is no data to be lost (no data entered to the list item that is being deleted).
                DeleteAndTrySelectNext();
            }
            else
            {
                // when there is some data to lose, present a dialog to confirm deletion to avoid accidental data loss.
                Context.DialogService.OpenDeleteItemDialog(DeleteAndTrySelectNext, Label);
            }
        }

        private void DeleteAndTrySelectNext()
        {
            // This is the entry after this one among the parent's list entries, or null when this
            // one is last.
            var prevItem = Parent.Fields.OfType<ListFieldItemViewModel>().SkipWhile(x => x != this).Skip(1).FirstOrDefault();
            // This is the entry just before this one, used only when there is no later entry.
            var nextItem = Parent.Fields.OfType<ListFieldItemViewModel>().TakeWhile(x => x != this).LastOrDefault();
            // Both neighbours are found before Field.Delete runs; the later entry's ID is
            // preferred, then the earlier one's, and null is passed when this was the only entry.
            Field.Delete();
            Context.UiContext.RaiseSectionRemoved(this, prevItem?.ID ?? nextItem?.ID);
        }

        private void ViewItem()
        {
            IsSelected = true;
        }

        /// <inheritdoc />
        public override void CommitToModel()
        {
            throw new NotSupportedException();
        }

        protected override void OnVisualStateChanged()
        {
            // CanRemoveItem depends on IsEditable by default, so a change of visual state
            // refreshes both the command's CanExecute and the bound property.
            base.OnVisualStateChanged();
            RaiseRemoveItemCanExecuteChanged();
            RaisePropertyChanged(nameof(CanRemoveItem));
        }

        private void TitleOnValueChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(Label));
            RaisePropertyChanged(nameof(Title));
        }

        private void SubtitleOnValueChanged(object sender, EventArgs e)
        {
            // Subtitle changes are raised through the UI dispatch service, while title changes
            // raise Label and Title on the calling thread.
            Context.UiDispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(Subtitle)));
        }

        private void OnParentItemsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(AutomationId));
            RaisePropertyChanged(nameof(Label));
        }

        public override void Destroy()
        {
            base.Destroy();
            AddNewViewmodel?.Destroy();
            if (_title != null)
            {
                _title.ValueChanged -= TitleOnValueChanged;
            }

            if (_subtitle != null)
            {
                _subtitle.ValueChanged -= SubtitleOnValueChanged;
            }

            // Without this, the parent's Items would keep a reference to this destroyed entry
            // through the handler.
            _listParentVm.Items.CollectionChanged -= OnParentItemsChanged;
        }
    }
}
