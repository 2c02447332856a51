/*
 * Registers, per version, how stored data of type T is brought up to date: unchanged, by rewriting
 * its JSON, by converting from an older object type, or by both.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade
{
	public interface IUpgradeBuilder<T>
	{
		public void SetupCurrent(Version version);

		public void SetupIdentityUpgrade(Version version);

		public void SetupJsonUpgrade(Version version, Func<JToken, JToken> jsonConverter);

		/// <summary>
		/// This Action form returns no token, unlike the Func overload above.
		/// </summary>
		public void SetupJsonUpgrade(Version version, Action<JToken> jsonConverter);

		public void SetupObjectUpgrade<TOld>(Version version, Func<TOld, T> objectConverter);

		public void SetupCombinedUpgrade<TOld>(
			Version version,
			Func<JToken, JToken> jsonConverter,
			Func<TOld, T> objectConverter);

		public void SetupCombinedUpgrade<TOld>(
			Version version,
			Action<JToken> jsonConverter,
			Func<TOld, T> objectConverter);
	}
}
