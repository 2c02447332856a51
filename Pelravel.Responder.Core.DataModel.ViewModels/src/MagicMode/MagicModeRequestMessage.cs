/*
 * Immutable request to open or close guided completion for one form, built only through the two
 * factory methods: open requests carry a next stage and a completion action, while close requests
 * carry only whether online validation stays active.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.Core.DataModel.ViewModels.MagicMode
{
	public class MagicModeRequestMessage
	{
		private MagicModeRequestMessage(string formId, bool openRequested)
		{
			FormId = formId;
			Open = openRequested;
		}
		
		public string FormId { get; }
		
		public bool Open { get; }

		/// <summary>
		/// This and CompleteAction are set only by RequestOpen and keep their defaults on close
		/// requests.
		/// </summary>
		public CompletenessStage CompletenessStage { get; private init; }

		public IMagicModeCompleteAction CompleteAction { get; private init; }

		public bool KeepOnlineValidationActive { get; private init; }
		
		public static MagicModeRequestMessage RequestOpen(string formId, CompletenessStage nextStage, IMagicModeCompleteAction completeActionViewModel)
		{
			return new MagicModeRequestMessage(formId, true)
			{
				CompletenessStage = nextStage,
				CompleteAction = completeActionViewModel
			};
		}
		
		public static MagicModeRequestMessage RequestClose(string formId, bool keepOnlineValidationActive = false)
		{
			return new MagicModeRequestMessage(formId, false)
			{
				KeepOnlineValidationActive = keepOnlineValidationActive
			};
		}
	}
}
