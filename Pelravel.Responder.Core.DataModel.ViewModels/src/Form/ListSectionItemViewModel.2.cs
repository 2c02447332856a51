/*
 * Item view model for a list section that may carry a victim receipt workflow, which is
 * initialised with the item and destroyed along with it.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form;

public class ListSectionItemViewModel : ListFieldItemViewModel, ISectionViewModel
{
  public IVictimReceiptWorkflowViewModel VictimReceiptWorkflow { get; }

  /// <summary>
  /// The workflow defaults to null, and the field factory passes one only for victim master
  /// entities. When it is null, the Initialise and Destroy calls are skipped.
  /// </summary>
  public ListSectionItemViewModel(IListFieldItem listFieldItem,
      ListFieldViewModel parentViewModel,
      IFormViewModelContext formViewModelContext,
      IVictimReceiptWorkflowViewModel victimReceiptWorkflow = null)
      : base(listFieldItem, parentViewModel, formViewModelContext)
  {
    VictimReceiptWorkflow = victimReceiptWorkflow;
    VictimReceiptWorkflow?.Initialise(listFieldItem);
  }

  public override void Destroy()
  {
    // Base teardown runs before the workflow is destroyed.
    base.Destroy();

    VictimReceiptWorkflow?.Destroy();
  }
}
