/*
 * Stores the latest DTO for a summary and details entity and moves it between full, summary-only,
 * details-only and empty states. Every mutation runs through the root update helpers, so the DTO,
 * the subclass's populated fields and the availability condition change together under Lock, and
 * change events fire after the lock is released. Subclasses supply how to populate, depopulate and
 * detect or strip summary and details in a DTO. This class decides which of those to call for each
 * removal.
 */
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Dtos;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

/// <summary>
/// Base class for a CAD entity that may have multiple states, normally a summary and added details objects
/// which arrive separately to conserve data. 
/// </summary>
/// <typeparam name="TKey">The key type</typeparam>
/// <typeparam name="TDto">The DTO type</typeparam>
public abstract class CadSummarisedEntityBase<TKey, TDto> : CadSummarisedEntityBase
    where TDto : AnnotatedCadDto
{
    /// <summary>
    /// Fixed at construction and exposed as Key.
    /// </summary>
    private readonly TKey _key;
    /// <summary>
    /// Holds the most recent DTO; a null value means the entity is empty.
    /// </summary>
    private readonly IAwaitableItem<TDto?> _awaitableDto;
    /// <summary>
    /// Set whenever a DTO is applied and reset when the entity is fully depopulated, so waiters
    /// block until data arrives again.
    /// </summary>
    private readonly IAwaitableCondition _summaryOrDetailsAvailable;
    /// <summary>
    /// Once set, this flag is never cleared, not even by RemoveAll.
    /// </summary>
    private bool _obsolete;

    /// <summary>
    /// Populates this instance from a given DTO
    /// </summary>
    /// <param name="dto">The DTO</param>
    /// <param name="updateContext">The context of this update</param>
    protected abstract void PopulateFromDto(TDto dto, ICadUpdateContext updateContext);

    /// <summary>
    /// Depopulates this instance so it contains no information
    /// </summary>
    /// <param name="updateContext">The context of this update</param>
    protected abstract void Depopulate(ICadUpdateContext updateContext);

    /// <summary>
    /// Gets whether the current unit within the current agency owns this entity instance in the server, e.g.
    /// the incident unit.
    /// </summary>
    /// <returns>True if the incident belongs to this unit</returns>
    protected abstract bool BelongsToCurrentUnitUnsafe();

    /// <summary>
    /// Gets whether a summary information is available in the given DTO
    /// </summary>
    /// <param name="dto">The DTO to check</param>
    /// <returns>True if summary information exists</returns>
    protected abstract bool SummaryPresentUnsafe(TDto dto);

    /// <summary>
    /// Gets whether details are available in the given DTO
    /// </summary>
    /// <param name="dto">The DTO to check</param>
    /// <returns>True if detail information exists.</returns>
    protected abstract bool DetailsPresentUnsafe(TDto dto);

    /// <summary>
    /// Removes summary information from the given DTO
    /// </summary>
    /// <param name="dto">The DTO to update</param>
    /// <param name="updateContext">The update context</param>
    protected abstract void RemoveSummaryFromDtoUnsafe(TDto dto, ICadUpdateContext updateContext);

    /// <summary>
    /// Removes details information from the given DTO, preserving summary information
    /// </summary>
    /// <param name="dto">The DTO to update</param>
    /// <param name="updateContext">The update context</param>
    protected abstract void RemoveDetailsFromDtoUnsafe(TDto dto, ICadUpdateContext updateContext);

    /// <summary>
    /// Constructs this entity instance with the given key and context
    /// </summary>
    /// <param name="key">The unique key</param>
    /// <param name="context">The context that this instance belongs to</param>
    protected CadSummarisedEntityBase(TKey key, ICadContextInternal context) : base(context)
    {
        // A new entity starts empty, with no DTO and the condition not set.
        _awaitableDto = new AwaitableItem<TDto?>();
        _summaryOrDetailsAvailable = new AwaitableCondition();
        _key = key;
    }

    /// <summary>
    /// Gets the key for this instance
    /// </summary>
    public TKey Key => _key;

    /// <summary>
    /// Gets the CAD code table source
    /// </summary>
    protected ICadCodedValueSource CodedValueSource => Context.CodedValueSource;

    /// <inheritdoc />
    public override bool IsEmpty
    {
        get
        {
            using var lockIt = Lock.EnterScope();

            // Lock lets the same thread enter it again, so taking it here and again inside
            // DtoAvailable does not deadlock, even when called from inside an update.
            return !DtoAvailable;
        }
    }

    /// <inheritdoc />
    public override bool DtoAvailable
    {
        get
        {
            using var lockIt = Lock.EnterScope();

            return _awaitableDto.Value is not null;
        }
    }

    /// <inheritdoc />
    public override string? ETag
    {
        get
        {
            using var lockIt = Lock.EnterScope();

            // Gives null when there is no DTO or when RemoveDetailsUnsafe has cleared the tag.
            return _awaitableDto.Value?.ETag;
        }
    }

    /// <summary>
    /// Gets whether this entity has details populated
    /// </summary>
    public bool DetailsAvailable
    {
        get
        {
            using var lockIt = Lock.EnterScope();

            // Both checks run under one lock acquisition, so the DTO cannot be swapped between the
            // null test and the details test.
            return _awaitableDto.Value is not null && DetailsPresentUnsafe(_awaitableDto.Value);
        }
    }

    /// <summary>
    /// Gets whether this entity has a summary available
    /// </summary>
    public bool SummaryAvailable
    {
        get
        {
            using var lockIt = Lock.EnterScope();

            return _awaitableDto.Value is not null && SummaryPresentUnsafe(_awaitableDto.Value);
        }
    }

    /// <summary>
    /// Awaits a summary or details update for this instance.
    /// </summary>
    /// <remarks>
    /// If we want a particular item, use <see cref="ICadModelManager.GetAndFlushDetailsAsync"/> as this will request it from the server
    /// </remarks>
    public Task AwaitSummaryOrDetailsAsync()
    {
        return AwaitSummaryOrDetailsAsync(CancellationToken.None);
    }

    /// <summary>
    /// Awaits a summary or details update for this instance.
    /// </summary>
    /// <remarks>
    /// If we want a particular item, use <see cref="ICadModelManager.GetAndFlushDetailsAsync"/> as this will request it from the server
    /// </remarks>
    public Task AwaitSummaryOrDetailsAsync(CancellationToken cancellationToken)
    {
        // Waits on the condition that UpdateFromDto sets and that depopulation resets.
        return _summaryOrDetailsAvailable.WaitUntilCompleteAsync(cancellationToken);
    }


    /// <inheritdoc/>
    public override bool IsObsolete
    {
        get
        {
            using var lockIt = Lock.EnterScope();

            return _obsolete;
        }
    }

    /// <summary>
    /// Updates this instance with the given DTO instance
    /// </summary>
    /// <param name="dto">The DTO to populate with</param>
    public void UpdateFromDto(TDto dto)
    {
        // Uses UpdateAndFire, so every incoming DTO raises change events, even one equal to the
        // current data.
        UpdateAndFire(context =>
        {
            // The DTO is stored before PopulateFromDto runs, so subclass code and the availability
            // properties already see the new DTO.
            _awaitableDto.Set(dto);

            PopulateFromDto(dto, context);
            _summaryOrDetailsAvailable.Set();
        });
    }

    /// <inheritdoc/>
    public override void RemoveAll()
    {
        UpdateAndFireIfChanged(context =>
        {
            // An empty entity records no change, so repeated calls fire events only once.
            if (!IsEmpty)
            {
                // Subclass state is cleared first, then the stored DTO and the availability
                // condition are reset.
                Depopulate(context);
                _awaitableDto.Reset();
                _summaryOrDetailsAvailable.Reset();

                context.RecordChange();
            }
        });
    }

    /// <inheritdoc/>
    public override void RemoveSummary()
    {
        UpdateAndFireIfChanged(context =>
        {
            // With summary only, everything is cleared. With summary and details, only the summary
            // is stripped from the DTO, and in that branch no repopulation happens here, so a
            // change is recorded only if RemoveSummaryFromDtoUnsafe records one. Without a
            // summary, nothing happens.
            if (SummaryPresentUnsafe(_awaitableDto.Value!))
            {
                if (!DetailsPresentUnsafe(_awaitableDto.Value!))
                {
                    // Not details so depopulate the lot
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

    /// <inheritdoc/>
    public sealed override void RemoveDetails()
    {
        // Shares RemoveDetailsUnsafe with RemoveDetailsIfNotInCurrentUnit, so both removal paths
        // behave the same.
        UpdateAndFireIfChanged(RemoveDetailsUnsafe);
    }

    /// <inheritdoc/>
    public sealed override void RemoveDetailsIfNotInCurrentUnit()
    {
        UpdateAndFireIfChanged(context =>
        {
            // Details are removed only when the unit does not own the entity and a summary would
            // remain. An entity with details but no summary is never emptied by this path.
            if (!BelongsToCurrentUnitUnsafe() && SummaryPresentUnsafe(_awaitableDto.Value!) &&
                DetailsPresentUnsafe(_awaitableDto.Value!))
            {
                RemoveDetailsUnsafe(context);
            }
        });
    }

    private void RemoveDetailsUnsafe(ICadUpdateContext updateContext)
    {
        // Details only leads to full depopulation. Summary and details leads to the summary-only
        // state. With no details, nothing changes and nothing fires.
        if (DetailsPresentUnsafe(_awaitableDto.Value!))
        {
            if (!SummaryPresentUnsafe(_awaitableDto.Value!))
            {
                // Not summary so depopulate the lot
                Depopulate(updateContext);
                _awaitableDto.Reset();
                _summaryOrDetailsAvailable.Reset();
                updateContext.RecordChange();
            }
            else
            {
                // Reset any etag as we have removed the details that correspond to it
                _awaitableDto.Value!.ETag = null;

                // Preserve state, remove details then repopulate
                RemoveDetailsFromDtoUnsafe(_awaitableDto.Value!, updateContext);
                PopulateFromDto(_awaitableDto.Value!, updateContext);

                // A change is always recorded in this branch, because the populated fields have
                // changed even if the subclass recorded nothing.
                updateContext.RecordChange();
            }
        }
    }

    /// <inheritdoc/>
    public override void SetObsolete()
    {
        UpdateAndFireIfChanged(context =>
        {
            // Only the first call records a change, so later calls raise no events.
            if (!_obsolete)
            {
                context.RecordChange();
                _obsolete = true;
            }
        });
    }
}
