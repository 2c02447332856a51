/*
 * A view model for a record, a group of child fields, that decides its read-only visibility and
 * exposes a separator. The separator's visibility follows a CompoundFieldSeparator built from the
 * field. Changes to the separator's IsVisible are forwarded as IsSeparatorVisible changes, and
 * Destroy unhooks that handler before destroying the separator.
 */
using System.ComponentModel;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Decorators;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class RecordFieldViewModel : FieldCollectionViewModel<IRecordField>, IHasFieldSeparator
    {
        private readonly CompoundFieldSeparator _separator;

        public RecordFieldViewModel(IRecordField recordField, ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext)
            : base(recordField, parentViewModel, formViewModelContext)
        {
            _separator = new CompoundFieldSeparator(Field);
            _separator.RegisterPropertyChangeEvent(nameof(CompoundFieldSeparator.IsVisible), IsVisibleChanged);
        }

        public bool IsGrouped => Field.GroupingType == GroupingType.Grouping;

        public override bool IsVisibleForReadOnly
        {
            get
            {
                if (!IsVisible)
                {
                    return false;
                }

                if (Context.ReadOnlyFormConfig.ShowEmptyRecords)
                {
                    return true;
                }

                // When the record is visible but empty records are not shown, any child that is
                // visible in read-only mode keeps the record shown. Otherwise the form's config
                // decides from this record's errors.
                return Fields.Any(x => x.IsVisibleForReadOnly)
                    ? true
                    : Context.ReadOnlyFormConfig.ShowEmptyFieldWithErrors(this);
            }
        }

        /// <summary>
        /// True only when the separator is visible and the record uses Grouping.
        /// </summary>
        public bool IsSeparatorVisible => _separator.IsVisible && IsGrouped;

        public override void Destroy()
        {
            base.Destroy();

            _separator.RemovePropertyChangeEvent(nameof(CompoundFieldSeparator.IsVisible), IsVisibleChanged);
            _separator.Destroy();
        }

        private void IsVisibleChanged(object? sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(IsSeparatorVisible));
        }
    }
}
