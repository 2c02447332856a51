using Pelravel.Responder.Cad.Services.Internal.Dtos;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;

namespace Pelravel.Responder.Cad.Services.Internal.Models
{
	public abstract class CadSummarisedEntityBase<TKey, TDto> : CadSummarisedEntityBase
		where TDto : AnnotatedCadDto
	{
		private readonly TKey _key;

		private readonly IAwaitableItem<TDto> _awaitableDto = new AwaitableItem<TDto>();
		private readonly IAwaitableCondition _summaryOrDetailsAvailable = new AwaitableCondition();

		private bool _obsolete;

		protected CadSummarisedEntityBase(TKey key, ICadContextInternal context) : base(context)
		{
			_key = key;
		}

		public TKey Key => _key;
		protected ICadCodedValueSource CodedValueSource => Context.CodedValueSource;

		public override bool IsEmpty
		{
			get
			{
				lock (Lock)
				{
					return !DtoAvailable;
				}
			}
		}

		public override bool DtoAvailable
		{
			get
			{
				lock (Lock)
				{
					return _awaitableDto.Value != null;
				}
			}
		}

		public override string? ETag
		{
			get
			{
				lock (Lock)
				{
					return _awaitableDto.Value?.ETag;
				}
			}
		}

		public bool DetailsAvailable
		{
			get
			{
				lock (Lock)
				{
					return _awaitableDto.Value != null && DetailsPresentUnsafe(_awaitableDto.Value); // If there is a dto present, but no details, then the details have been removed because this incident is no longer in the current agency, so we don't want subscribers to attempt to obtain the details.
				}
			}
		}

		public bool SummaryAvailable
		{
			get
			{
				lock (Lock)
				{
					return _awaitableDto.Value != null && SummaryPresentUnsafe(_awaitableDto.Value); // Because although we may be downloading the details, we still have the existing summary to display while we wait.
				}
			}
		}

		public Task AwaitSummaryOrDetailsAsync() => AwaitSummaryOrDetailsAsync(CancellationToken.None);
		public Task AwaitSummaryOrDetailsAsync(CancellationToken cancellationToken) => _summaryOrDetailsAvailable.WaitUntilCompleteAsync(cancellationToken);

		public override bool IsObsolete
		{
			get
			{
				lock (Lock)
				{
					return _obsolete;
				}
			}
		}

		protected abstract void PopulateFromDto(TDto dto, ICadUpdateContext updateContext);
		protected abstract void Depopulate(ICadUpdateContext updateContext);
		protected abstract bool BelongsToCurrentUnitUnsafe();
		protected abstract bool SummaryPresentUnsafe(TDto dto);
		protected abstract bool DetailsPresentUnsafe(TDto dto);
		protected abstract void RemoveSummaryFromDtoUnsafe(TDto dto, ICadUpdateContext updateContext);
		protected abstract void RemoveDetailsFromDtoUnsafe(TDto dto, ICadUpdateContext updateContext);

		public void UpdateFromDetails(TDto detailsDto)
		{
			UpdateAndFire(context =>
			{
				_awaitableDto.Set(detailsDto);
				PopulateFromDto(detailsDto, context);
				_summaryOrDetailsAvailable.Set();
			});
		}

		public override void RemoveAll()
		{
			UpdateAndFireIfChanged(context =>
			{
				if (!IsEmpty)
				{
					Depopulate(context);
					_awaitableDto.Reset();
					_summaryOrDetailsAvailable.Reset();
					context.RecordChange();
				}
			});
		}

		public override void RemoveSummary()
		{
			UpdateAndFireIfChanged(context =>
			{
				if (SummaryPresentUnsafe(_awaitableDto.Value!))
				{
					if (!DetailsPresentUnsafe(_awaitableDto.Value!)) // Then there's no additional information remaining
					{
						Depopulate(context);
						_awaitableDto.Reset();
						_summaryOrDetailsAvailable.Reset();
						context.RecordChange();
					}
					else
					{
						RemoveSummaryFromDtoUnsafe(_awaitableDto.Value!, context);
					}
				}
			});
		}

		public sealed override void RemoveDetails()
		{
			UpdateAndFireIfChanged(RemoveDetailsUnsafe);
		}

		public sealed override void RemoveDetailsIfNotInCurrentUnit()
		{
			UpdateAndFireIfChanged(context =>
			{
				if (!BelongsToCurrentUnitUnsafe() && SummaryPresentUnsafe(_awaitableDto.Value!) && DetailsPresentUnsafe(_awaitableDto.Value!)) // In all other cases, we count the summary and details removal as the same thing, so there's no additional thing we need to do.
				{
					RemoveDetailsUnsafe(context);
				}
			});
		}

		private void RemoveDetailsUnsafe(ICadUpdateContext updateContext)
		{
			if (DetailsPresentUnsafe(_awaitableDto.Value!))
			{
				if (!SummaryPresentUnsafe(_awaitableDto.Value!)) // Then there is no additional information remaining
				{
					Depopulate(updateContext);
					_awaitableDto.Reset();
					_summaryOrDetailsAvailable.Reset();
					updateContext.RecordChange();
				}
				else  // Need to strip the DTO down to a summary, and repopulate
				{
					_awaitableDto.Value!.ETag = null; // Null the etag so that we make a new request
					RemoveDetailsFromDtoUnsafe(_awaitableDto.Value!, updateContext);
					PopulateFromDto(_awaitableDto.Value!, updateContext);
					updateContext.RecordChange();
				}
			}
		}


		public override void SetObsolete()
		{
			UpdateAndFireIfChanged(context =>
			{
				if (!_obsolete)
				{
					context.RecordChange();
					_obsolete = true;
				}
			});
		}
	}

	public abstract class CadSummarisedEntityBase : CadRootEntityBase, ICadSubscribable
	{
		protected CadSummarisedEntityBase(ICadContextInternal context)
		{
			Context = context;
		}

		public event EventHandler? Subscribed;
		public abstract object SubscriptionKey { get; }
		protected ICadContextInternal Context { get; }
		public SubscriptionState SubscriptionState => Context.Subscriptions.IsSubscribed(this) ? SubscriptionState.Subscribed : SubscriptionState.NotSubscribed;

		public void Subscribe(object subscriber)
		{
			Context.Subscriptions.Subscribe(this, subscriber);
		}

		public void Unsubscribe(object subscriber)
		{
			Context.Subscriptions.UnSubscribe(this, subscriber);
		}

		public void OnSubscriptionChanged()
		{
			if (SubscriptionState == SubscriptionState.Subscribed) // Even if still subscribed (because subscribed multiple times), fire event so that if someone was waiting for that subscription, they know it has arrived
			{
				Subscribed?.Invoke(this, EventArgs.Empty);
			}
			else
			{
				RemoveDetailsIfNotInCurrentUnit();
			}
		}

		public abstract void RemoveAll();
		public abstract void RemoveDetails();
		public abstract void RemoveSummary();
		public abstract void RemoveDetailsIfNotInCurrentUnit();
		public abstract void SetObsolete();
		public abstract bool IsEmpty { get; }
		public abstract bool IsObsolete { get; }
		public abstract bool DtoAvailable { get; }

		public abstract string? ETag { get; }
	}
}
