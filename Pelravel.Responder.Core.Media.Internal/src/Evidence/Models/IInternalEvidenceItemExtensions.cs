/*
 * Extension methods that give internal callers short verbs for changing an evidence item's
 * representation state. Each one only forwards to the item's InternalEvidenceRepresentations
 * object, so all state and any locking live in that object and these methods add no checks of
 * their own.
 */
namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models;

using Core.Media.Evidence;

/// <summary>
/// Внутреннее расширение для функциональности элемента доказательств.
/// </summary>
public static class IInternalEvidenceItemExtensions
{
    /// <summary>
    /// Уведомляет элемент о том, что новое представление теперь доступно (например, сохранено локально или загружено).
    /// </summary>
    /// <param name="item">Обновленный элемент</param>
    /// <param name="representation">Указывает тип доступного представления</param>
    public static void NotifyRepresentationAvailable(this IInternalEvidenceItem item, EvidenceRepresentation representation)
    {
        // Marks the representation as present; calling it again for a representation that is
        // already available is left to the representations object to handle.
        item.InternalEvidenceRepresentations.SetAvailable(representation);
    }

    /// <summary>
    /// Уведомляет элемент о том, что клиент обрабатывает загрузку указанного представления.
    /// </summary>
    /// <param name="item">Обновленный элемент</param>
    /// <param name="representation">Тип обрабатываемого представления</param>
    public static void NotifyRepresentationDownloading(this IInternalEvidenceItem item, EvidenceRepresentation representation)
    {
        // Records that a download of this representation is now in progress for the item.
        item.InternalEvidenceRepresentations.SetIsDownloading(representation);
    }
    
    /// <summary>
    /// Уведомляет элемент о том, что клиент не смог загрузить представление.
    /// </summary>
    /// <param name="item">The updated item.</param>
    /// <param name="representation">Указывает представление, которое не удалось загрузить</param>
    public static void NotifyRepresentationFailedDownload(this IInternalEvidenceItem item, EvidenceRepresentation representation)
    {
        // Hands the failure to the representations object; the item's own State is not touched.
        item.InternalEvidenceRepresentations.NotifyDownloadError(representation);
    }
    
    public static bool IsRepresentationDownloadRequested(this IInternalEvidenceItem item, EvidenceRepresentation representation)
    {
        // Read-only query: it reports whether the representations object still needs this
        // representation downloaded, without changing any state.
        return item.InternalEvidenceRepresentations.IsDownloadRequired(representation);
    }

    /// <summary>
    /// Указывает, что для элемента генерируются предварительные просмотры
    /// </summary>
    public static void GeneratingPreviews(this IInternalEvidenceItem item)
    {
        // Sets the flag straight on the representations object. It stays true until
        // FinishedPreviewGeneration is called, so the two calls must be paired, including on
        // failure paths.
        item.InternalEvidenceRepresentations.IsPreviewGenerating = true;
    }

    /// <summary>
    /// Указывает, что приложение закончило генерировать все предварительные просмотры
    /// </summary>
    public static void FinishedPreviewGeneration(this IInternalEvidenceItem item)
    {
        // Clears the flag set by GeneratingPreviews.
        item.InternalEvidenceRepresentations.IsPreviewGenerating = false;
    }
}
