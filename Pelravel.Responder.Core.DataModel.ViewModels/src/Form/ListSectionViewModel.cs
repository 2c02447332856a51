/*
 * Presents a list section of the form: it builds a presence tracker keyed by the parent's ID and
 * the section's name and label, loads its items, and decides whether it appears in the read-only
 * view. Destroy tears down the base first and then removes the presence tracker's subscription.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form;

using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class ListSectionViewModel : ListFieldViewModel, ISectionViewModel
{
    public ListSectionViewModel(IListSection field, ILogger<ListSectionViewModel> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext context)
        : base(field, logger, parentViewModel, context)
    {
        var formElement = PresenceFormElement.ForSection(parentViewModel.ID, field.Name, field.Label.Value);
        PresenceInfo = new PresenceInfoViewModel(context, formElement);

        RefreshItems();
    }

    public PresenceInfoViewModel PresenceInfo { get; }

    public bool ContainsOnlyRichText => false;

    private string _title;

    public string Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }

    private string _subtitle;

    public string Subtitle
    {
        get => _subtitle;
        set => SetProperty(ref _subtitle, value);
    }

    /// <summary>
    /// An invisible section never shows. When empty sections are hidden, it shows only if some
    /// child field is visible read-only or the read-only configuration shows it for its errors.
    /// </summary>
    public override bool IsVisibleForReadOnly
    {
        get
        {
            if (IsVisible)
            {
                if (!Context.ReadOnlyFormConfig.ShowEmptySections)
                {
                    return Fields.Any(x => x.IsVisibleForReadOnly) || Context.ReadOnlyFormConfig.ShowEmptyFieldWithErrors<IListField>(this);
                }

                return true;
            }

            return false;
        }
    }

    public override bool CanSelect => false;

    public override void Destroy()
    {
        base.Destroy();

        PresenceInfo.Destroy();
    }
}
