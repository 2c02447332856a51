/*
 * The wizard step that picks an existing form to copy an entity into, which the copy navigation
 * opens by this type.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity;

public interface IExistingFormSelectorViewModel : IWizardItemViewModel
{
}
