/*
 * The wizard's search home step, an entity query beside the search history, which the search
 * navigation opens by this type.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Search;

public interface IEntityQueryWithHistoryViewModel : IWizardItemViewModel
{
}
