/*
 * Gives root entities a shared Lock and helpers for updating them. Update runs the action under
 * the lock with a new CadUpdateContext, then runs the post-update actions after the lock is
 * released. UpdateAndFireIfChanged fires contents-changed only when a change was recorded, and
 * UpdateAndFire always records one.
 */
using Pelravel.Responder.Cad.Services.Models;

namespace Pelravel.Responder.Cad.Services.Internal.Models
{
	public abstract class CadRootEntityBase : CadEntityBase, ICadRootEntity
	{
		protected void Update(Action<ICadUpdateContext> update)
		{
			var updateContext = new CadUpdateContext();
			lock (Lock)
			{
				update(updateContext);
			}
			updateContext.RunPostUpdateActions();
		}

		protected void UpdateAndFireIfChanged(Action<ICadUpdateContext> update)
		{
			Update(updateContext =>
			{
				update(updateContext);
				if (updateContext.HasChanges)
				{
					FireContentsChanged(updateContext);
				}
			});
		}

		protected void UpdateAndFire(Action<ICadUpdateContext> update)
		{
			UpdateAndFireIfChanged(updateContext =>
			{
				update(updateContext);
				updateContext.RecordChange();
			});
		}

		public object Lock { get; } = new object();

	}

}
