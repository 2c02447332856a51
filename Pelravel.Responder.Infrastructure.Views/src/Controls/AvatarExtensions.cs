/*
 * Computes an avatar's initials and picks its colour token from a name.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public static class AvatarExtensions
{
    public static string GenerateInitials(string firstName, string lastName, double size)
    {
        string firstInitial = !string.IsNullOrWhiteSpace(firstName) ? firstName.Trim()[..1] : string.Empty;
        // The last initial is used only at LargeSize or above, or when there is no first initial:
        // 'ana' and 'lee' give AL at 32 but A at 24.
        string lastInitial = !string.IsNullOrWhiteSpace(lastName) && (size >= AvatarBase.LargeSize || string.IsNullOrWhiteSpace(firstInitial)) ? lastName.Trim()[..1] : string.Empty;
        string initials = firstInitial + lastInitial;
        return initials.ToUpper();
    }

    public static string GetColourTokenName(IReadOnlyDictionary<char, string> colorMappings, string name)
    {
        char character = GetColorTokenCharacter(name);
        if (colorMappings.TryGetValue(character, out string tokenName))
        {
            return tokenName;
        }

        // Characters without a mapping use the digit of their code modulo 9 as the key, e.g. '-'
        // is 45, giving '0'.
        int colorMappingIndex = character % 9;
        char mappingKey = colorMappingIndex.ToString()[0];
        const string theme = Avatar.MedBlue;
        return colorMappings.GetValueOrDefault(mappingKey, theme);
    }

    private static char GetColorTokenCharacter(string name)
    {
        if (string.IsNullOrWhiteSpace(name) || name.Length <= 1)
        {
            return '1';
        }

        // Otherwise the second lower-cased character is used: 'Sam' gives 'a'.
        return name.ToLower()[1];
    }
}
