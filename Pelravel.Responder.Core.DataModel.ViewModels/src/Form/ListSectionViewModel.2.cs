/*
 * View model for a list field shown as a form section. It adds a settable title and subtitle and a
 * read-only visibility rule that can hide a section with nothing to show.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form;

public class ListSectionViewModel : ListFieldViewModel, ISectionViewModel
{
  private string _title;
  private string _subtitle;

  public ListSectionViewModel(IListSection field, ICompositeNodeViewModel parentViewModel, IFormViewModelContext context) : base(field, parentViewModel, context)
  {
  }

  /// <summary>
  /// A section that is not visible stays hidden. A visible one is tested further only when the
  /// config hides empty sections and no child field is visible for read-only, and then the config's
  /// ShowEmptyFieldWithErrors decides the result.
  /// </summary>
  public override bool IsVisibleForReadOnly
  {
    get
    {
      if (IsVisible)
      {
        if (!Context.ReadOnlyFormConfig.ShowEmptySections &&
            !Fields.Any(x => x.IsVisibleForReadOnly))
        {
          return Context.ReadOnlyFormConfig.ShowEmptyFieldWithErrors<IListField>(this);
        }

        return true;
      }

      return false;
    }
  }

  /// <summary>
  /// List sections always report that they cannot be selected.
  /// </summary>
  public override bool CanSelect => false;

  public string Title
  {
    get => _title;
    set => SetProperty(ref _title, value);
  }

  public string Subtitle
  {
    get => _subtitle;
    set => SetProperty(ref _subtitle, value);
  }
}
