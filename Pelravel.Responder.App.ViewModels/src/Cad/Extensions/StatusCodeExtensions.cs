/*
 * Maps status category codes to an enum value and to an index used for grouping units by status.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.ViewModels.Cad.Extensions;

public static class StatusCodeExtensions
{
	/// <summary>
	/// Keys must match Code1 exactly, including case and spaces.
	/// </summary>
	private static readonly Dictionary<string, int> s_groupIndexLookup = new Dictionary<string, int>
	{
		{ "Assigned", 0 },
		{ "Enroute", 1 },
		{ "At Scene", 2 },
		{ "Clear", 3 },
		{ "To Other", 4 },
		{ "At Other", 5 },
		{ "Acknowledged", 6 },
		{ "Administrative", 7 },
		{ "Other Activity", 8 }
	};

	public static StatusCategoryCode ToStatusCategoryCode(this Code statusCategoryCode)
	{
		if (statusCategoryCode == null)
		{
			return StatusCategoryCode.None;
		}
		return statusCategoryCode.Code1.GetEnumMemberFromValue<StatusCategoryCode>();
	}

	public static int ToGroupIndex(this Code statusCategoryCode)
	{
		string key = statusCategoryCode?.Code1 ?? string.Empty;
		if (!s_groupIndexLookup.ContainsKey(key))
		{
			// A null code or an unknown key gets 100, which places it after the listed indexes 0
			// to 8.
			return 100;
		}
		return s_groupIndexLookup[key];
	}
}
