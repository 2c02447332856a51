/*
 * Wraps one incident comment, keeping the latest record from the feed and resolving its author on
 * each update. The key is fixed at construction. UpdateFromDto swaps in a new record and author,
 * and every getter reads through the current record under Lock.
 */
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using System;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadIncidentComment : BaseIncidentSubModel, ICadIncidentComment
{
    private readonly string _key;
    private readonly ICadContextInternal _context;

    private IncidentComment _commentDto;
    private ICadPersonnel _author;

    public CadIncidentComment(ICadIncidentInternal parent, IncidentComment commentDto, ICadContextInternal context, ICadUpdateContext updateContext)
        : base(parent)
    {
        // Taken once; later updates do not change the key.
        _key = commentDto.Key;
        _context = context;

        UpdateFromDto(commentDto, updateContext);
    }

    public void UpdateFromDto(IncidentComment commentDto, ICadUpdateContext updateContext)
    {
        _commentDto = commentDto;
        // Resolved eagerly here, so reading Author does no lookup.
        _author = GetAuthorUnsafe(commentDto);
    }

    public string Key => _key;
    public IncidentComment Dto
    {
        get
        {
            lock (Lock)
            {
                return _commentDto;
            }
        }
    }

    public string Comment
    {
        get
        {
            lock (Lock)
            {
                return _commentDto.Comments;
            }
        }
    }

    public ICadPersonnel Author
    {
        get
        {
            lock (Lock)
            {
                return _author;
            }
        }
    }

    public string CallSign
    {
        get
        {
            lock (Lock)
            {
                // Null when the comment was not entered on behalf of a unit.
                return _commentDto.OnBehalfOfUnit?.CallSign;
            }
        }
    }

    public DateTimeOffset WhenEntered
    {
        get
        {
            lock (Lock)
            {
                return _commentDto.WhenEntered;
            }
        }
    }

    public bool IsPriority
    {
        get
        {
            lock (Lock)
            {
                return _commentDto.IsPriority;
            }
        }
    }

    #region Helpers

    /// <summary>
    /// Returns null when no author is recorded. Otherwise it prefers the personnel code table entry
    /// and falls back to the handle on the comment when the table has no match.
    /// </summary>
    private ICadPersonnel GetAuthorUnsafe(IncidentComment commentDto)
    {
        if (commentDto.EnteredBy == null)
        {
            return null;
        }

        var personnelCode = _context.CodedValueSource.GetPersonnel(commentDto.EnteredBy.Key);
        return personnelCode != null
            ? CadPersonnel.FromPersonnelCode(personnelCode)
            : CadPersonnel.FromHandle(commentDto.EnteredBy);
    }

    #endregion
}
