/*
 * Builds avatar initials from first and last names and picks a colour token name for a name; the
 * methods share no state.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public static class AvatarExtensions
{
	public static string GenerateInitials(string firstName, string lastName, double size)
	{
		string first = !string.IsNullOrWhiteSpace(firstName) ? firstName.Trim().Substring(0, 1) : string.Empty;
		// The last initial is kept only at Avatar.LargeSize or above, or when there is no first
		// initial: "ann" and "lee" at a smaller size give "A".
		string last = !string.IsNullOrWhiteSpace(lastName) && (size >= Avatar.LargeSize || string.IsNullOrWhiteSpace(first)) ? lastName.Trim().Substring(0, 1) : string.Empty;
		return (first + last).ToUpper();
	}

	public static string GetColourTokenName(IReadOnlyDictionary<char, string> colorMappings, string name)
	{
		char colorTokenCharacter = GetColorTokenCharacter(name);

		if (colorMappings.TryGetValue(colorTokenCharacter, out string value))
		{
			return value;
		}

		// When the character doesn't exist in our mappings, use the default value
		char defaultKey = (colorTokenCharacter % 9).ToString()[0];
		// Example: 'z' has code 122, and 122 % 9 gives key '5'.
		return colorMappings.GetValueOrDefault(defaultKey, Avatar.MedBlue);
	}

	private static char GetColorTokenCharacter(string name)
	{
		// Null, blank or one-character names use '1'; otherwise the second lowercase character is
		// used.
		if (string.IsNullOrWhiteSpace(name) || name.Length <= 1)
		{
			return '1';
		}

		return name.ToLower()[1];
	}
}
