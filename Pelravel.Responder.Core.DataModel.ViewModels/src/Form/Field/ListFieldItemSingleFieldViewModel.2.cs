/*
 * List item view model that takes an IListFieldItem, its parent ListFieldViewModel and the form
 * context, and passes all three straight to ListFieldItemViewModel. It adds no members of its own,
 * so every behavior comes from the base class.
 */
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
	public class ListFieldItemSingleFieldViewModel : ListFieldItemViewModel
	{
		/// <summary>
		/// The constructor body is empty; the base constructor receives the arguments in the same
		/// order.
		/// </summary>
		public ListFieldItemSingleFieldViewModel(
            IListFieldItem listFieldItem,
            ListFieldViewModel parent,
            IFormViewModelContext formViewModelContext
        )
			: base(
			    listFieldItem,
			    parent,
			    formViewModelContext
			)
		{
		}
	}
}
