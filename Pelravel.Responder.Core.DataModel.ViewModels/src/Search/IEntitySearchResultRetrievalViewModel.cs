/*
 * The wizard's entity search result retrieval step, which the entity search navigation opens by
 * this type.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Search;

public interface IEntitySearchResultRetrievalViewModel : IWizardItemViewModel
{
}
