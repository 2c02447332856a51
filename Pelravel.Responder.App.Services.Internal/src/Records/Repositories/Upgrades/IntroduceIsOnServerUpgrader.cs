/*
 * Sets a saved form's IsOnServer flag from its other state and returns the same instance it was
 * given, now changed.
 */
using Pelravel.Responder.App.Services.Records.Model;

namespace Pelravel.Responder.App.Services.Internal.Records.Repositories.Upgrades {
	public class IntroduceIsOnServerUpgrader {
		private readonly SavedForm savedForm;

		public IntroduceIsOnServerUpgrader(SavedForm savedForm) {
			this.savedForm = savedForm;
		}

		public SavedForm Upgrade() {
			// The flag becomes true when distribution manages the form or it was already sent; in
			// every other case it becomes false.
			this.savedForm.IsOnServer = this.savedForm.IsManagedByDistribution || (this.savedForm.SendStatus == SendStatus.Sent);
			return this.savedForm;
		}
	}
}
