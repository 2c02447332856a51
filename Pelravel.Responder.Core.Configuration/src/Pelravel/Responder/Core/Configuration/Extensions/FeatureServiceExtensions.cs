/*
 * Chooses between a note variant and a media-collection variant of a value, based on the enabled
 * note type. Any type other than MediaCollection gives the note variant.
 */
using Pelravel.Responder.Core.Configuration.Services;

namespace Pelravel.Responder.Core.Configuration.Extensions
{
    public static class FeatureServiceExtensions
    {
        public static T ChooseNote<T>(this IFeatureService featureService, T note, T collection)
        {
            return featureService.GetEnabledNoteType() == NoteType.MediaCollection ? collection : note;
        }

        public static string GetNoteIconName(this IFeatureService featureService)
        {
            return featureService.ChooseNote(
                "IconNote",
                "IconFolder");
        }
    }
}
