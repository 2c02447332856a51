/*
 * Per-change state for keyed processors: the key, the downloaded DTO, and whether that download
 * finished.
 */
namespace Pelravel.Responder.Core.Distribution.Processor
{
    public class KeyedDtoChangeProcessorState<TKey, TDto>
    {
        public TKey? Key { get; set; }

        public TDto? Dto { get; set; }

        public bool DownloadComplete { get; set; }
    }
}
