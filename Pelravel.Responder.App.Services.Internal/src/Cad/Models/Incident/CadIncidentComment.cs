/*
 * Wraps one incident comment record, exposing its fields under the incident lock and resolving who
 * entered it. The key is fixed at construction. UpdateFromDto swaps in a newer record and resolves
 * the author again each time.
 */
using System;
using System.Threading;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident
{
public class CadIncidentComment : BaseIncidentSubModel, ICadIncidentComment
{
	private readonly string _key;
	private readonly ICadContextInternal _context;
	private IncidentComment _commentDto;
	private ICadPersonnel _author;

	public CadIncidentComment(ICadIncidentInternal parent, IncidentComment commentDto, ICadContextInternal context, ICadUpdateContext updateContext)
		: base(parent)
	{
		_key = commentDto.Key;
		_context = context;
		this.UpdateFromDto(commentDto, updateContext);
	}

	public void UpdateFromDto(IncidentComment commentDto, ICadUpdateContext updateContext)
	{
		_commentDto = commentDto;
		_author = this.GetAuthorUnsafe(commentDto);
	}

	public string Key => _key;

	public IncidentComment Dto
	{
		get
		{
			using (this.Lock.EnterScope())
			{
				return _commentDto;
			}
		}
	}

	public string Comment
	{
		get
		{
			using (this.Lock.EnterScope())
			{
				return _commentDto.Comments;
			}
		}
	}

	public ICadPersonnel Author
	{
		get
		{
			using (this.Lock.EnterScope())
			{
				return _author;
			}
		}
	}

	public string CallSign
	{
		get
		{
			using (this.Lock.EnterScope())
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
			using (this.Lock.EnterScope())
			{
				return _commentDto.WhenEntered;
			}
		}
	}

	public bool IsPriority
	{
		get
		{
			using (this.Lock.EnterScope())
			{
				return _commentDto.IsPriority;
			}
		}
	}

	/// <summary>
	/// Returns null when no one is recorded. Otherwise it prefers the personnel entry from the
	/// coded value table for the EnteredBy key, and falls back to building the author from the
	/// handle itself when no code is found.
	/// </summary>
	private ICadPersonnel GetAuthorUnsafe(IncidentComment commentDto)
	{
		if (commentDto.EnteredBy == null)
		{
			return null;
		}

		Code personnelCode = _context.CodedValueSource.GetPersonnel(commentDto.EnteredBy.Key);
		if (personnelCode != null)
		{
			return CadPersonnel.FromPersonnelCode(personnelCode);
		}

		return CadPersonnel.FromHandle(commentDto.EnteredBy);
	}
}
}
