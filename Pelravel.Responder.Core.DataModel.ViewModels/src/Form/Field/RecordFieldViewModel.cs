/*
 * Screen model for a record that groups child fields, adding read-only visibility rules and a
 * separator shown only for grouped records. A CompoundFieldSeparator built from the field reports
 * changes to its IsVisible. These are re-raised as IsSeparatorVisible changes until Destroy
 * removes the handler.
 */
using System.ComponentModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Decorators;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class RecordFieldViewModel : FieldCollectionViewModel<IRecordField>, IHasFieldSeparator
{
    private readonly CompoundFieldSeparator _separator;

    public RecordFieldViewModel(
        IRecordField recordField,
        ILogger<RecordFieldViewModel> logger,
        ICompositeNodeViewModel parentViewModel,
        IFormViewModelContext formViewModelContext)
        : base(recordField, logger, parentViewModel, formViewModelContext)
    {
        _separator = new CompoundFieldSeparator(this.Field);
        _separator.RegisterPropertyChangeEvent(nameof(CompoundFieldSeparator.IsVisible), IsVisibleChanged);
    }
    public bool IsGrouped => this.Field.GroupingType == Configuration.Models.Shared.FieldTypes.Grouping.GroupingType.Grouped;

    public override bool IsVisibleForReadOnly
    {
        get
        {
            // Checked in order. A hidden record is never shown. If empty records are configured to
            // show, it is shown. Otherwise it needs at least one child visible in read-only mode,
            // or ShowEmptyFieldWithErrors must accept it.
            if (!this.IsVisible)
            {
                return false;
            }

            if (Context.ReadOnlyFormConfig.ShowEmptyRecords)
            {
                return true;
            }

            return this.Fields.Any(x => x.IsVisibleForReadOnly) || Context.ReadOnlyFormConfig.ShowEmptyFieldWithErrors(this);
        }
    }

    public bool IsSeparatorVisible => _separator.IsVisible && this.IsGrouped;

    public override void Destroy()
    {
        base.Destroy();

        // Detaching before destroying the separator stops it from raising IsSeparatorVisible on
        // this model afterwards.
        _separator.RemovePropertyChangeEvent(nameof(CompoundFieldSeparator.IsVisible), IsVisibleChanged);
        _separator.Destroy();
    }

    private void IsVisibleChanged(object sender, PropertyChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(this.IsSeparatorVisible));
    }
}
