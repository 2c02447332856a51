/*
 * Turns an entity search's state and results into the short or long display text, a description,
 * and an alert level, all drawn from resource strings. The text methods switch on the state, and
 * the count text compares TotalCount with the number of results actually returned. When the total
 * is larger than the returned list, the count is shown with a trailing plus sign. An alert level
 * other than Low is produced only while results are shown and the full result set was returned.
 */
using System;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using static Pelravel.Responder.Core.DataModel.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions
{
    public static class EntitySearchExtensions
    {
        public static string GenerateDisplayText(EntitySearchState state, MasterEntity? masterEntity, IEntitySearchResults? results)
            => GenerateDisplayText(state, masterEntity, results, isShort: false);

        public static string GenerateDisplayTextShort(EntitySearchState state, MasterEntity? masterEntity, IEntitySearchResults? results)
            => GenerateDisplayText(state, masterEntity, results, isShort: true);

        private static string GenerateDisplayText(EntitySearchState state, MasterEntity? masterEntity, IEntitySearchResults? results, bool isShort)
        {
            switch (state)
            {
                case EntitySearchState.Instantiated:
                    // With no results in this state, null is returned even though the return type
                    // is a non-nullable string.
                    return results.HasResults() ? results.GenerateResultCountText() : null!;

                case EntitySearchState.Looking:
                    // While searching with nothing returned yet, the searching text is shown
                    // instead of a count.
                    return results.HasResults() ? results.GenerateResultCountText() : DataModel_RmsSearchSearching;

                case EntitySearchState.Reviewing:
                    // Goes straight to the count text, so null results give null here.
                    return results.GenerateResultCountText();

                case EntitySearchState.Linked:
                    return DataModel_RmsSearchLinked;

                case EntitySearchState.Dismissed:
                    // isShort only changes the text for the Dismissed state.
                    return isShort ? DataModel_RmsSearchDismissedShort : DataModel_RmsSearchDismissed;

                case EntitySearchState.Error:
                    return DataModel_RmsSearchError;
            }

            // Any state not handled above throws.
            throw new ArgumentOutOfRangeException(nameof(state), state, null);
        }

        public static string GenerateDescriptionText(EntitySearchState state, MasterEntity? masterEntity, IEntitySearchResults? results)
        {
            switch (state)
            {
                case EntitySearchState.Instantiated:
                    return GenerateResultCountDescription(results);

                case EntitySearchState.Looking:
                    return GenerateResultCountDescription(results);

                case EntitySearchState.Reviewing:
                    return GenerateResultCountDescription(results);

                case EntitySearchState.Linked:
                    return DataModel_RmsSearchLinkedDescription;

                case EntitySearchState.Dismissed:
                    return DataModel_RmsSearchDismissed;

                case EntitySearchState.Error:
                    return GenerateResultCountDescription(results);
            }

            throw new ArgumentOutOfRangeException(nameof(state), state, null);
        }

        public static string GenerateResultCountDescription(IEntitySearchResults? results)
        {
            if (results == null)
            {
                return DataModel_RmsSearchNoRecordMatches;
            }

            // Null results or a total of zero give the no-matches text, and a total of exactly one
            // gives the single-match text. Any other total gives the many-matches text.
            return results.TotalCount == 0
                ? DataModel_RmsSearchNoRecordMatches
                : results.HasSingleResult()
                    ? DataModel_RmsSearchReviewMatchesSingle
                    : DataModel_RmsSearchReviewMatchesManyCount;
        }

        public static string GenerateResultCountText(this IEntitySearchResults? results)
        {
            if (results == null)
            {
                return null!;
            }

            // Example: TotalCount 120 with 50 returned results counts as many results and shows
            // "50+", while TotalCount 3 with 3 returned shows "3". A total of zero gives the
            // no-matches text.
            return results.TotalCount == 0
                ? DataModel_RmsSearchNoMatches
                : results.HasSingleResult()
                    ? DataModel_RmsSearchMatch
                    : results.HasManyResults()
                        ? string.Format(DataModel_RmsSearchMatches, $"{results.Results!.Count}+")
                        : string.Format(DataModel_RmsSearchMatches, $"{results.Results!.Count}");
        }

        public static EntitySearchAlertLevel GenerateAlertLevel(EntitySearchState state, IEntitySearchResults? results)
        {
            // Error is valid for displaying results but is excluded here, so only Looking and
            // Reviewing can produce a level above Low.
            if (state.IsValidForDisplayingResults() && state != EntitySearchState.Error)
            {
                // A truncated result set, where the total exceeds the returned results, always
                // gives Low.
                if (results.HasResults() && !results.HasManyResults())
                {
                    var entityAlerts = results!.Results!.SelectMany(x => x.Alerts);
                    return !entityAlerts.Any()
                        ? EntitySearchAlertLevel.Low
                        : entityAlerts.Select(x => ConvertLevel(x.Level)).Max();
                }
            }
            return EntitySearchAlertLevel.Low;
        }

        private static EntitySearchAlertLevel ConvertLevel(double? level)
        {
            if (level.HasValue)
            {
                // The double is cast to the enum, dropping any fractional part. A null level, or a
                // value matching none of the three members, gives Low.
                switch ((DataModel.Services.Form.Node.Issues.ScreenScanAlertLevel)level.Value)
                {
                    case DataModel.Services.Form.Node.Issues.ScreenScanAlertLevel.Low:
                        return EntitySearchAlertLevel.Low;
                    case DataModel.Services.Form.Node.Issues.ScreenScanAlertLevel.High:
                        return EntitySearchAlertLevel.High;
                    case DataModel.Services.Form.Node.Issues.ScreenScanAlertLevel.Medium:
                        return EntitySearchAlertLevel.Medium;
                }
            }
            return EntitySearchAlertLevel.Low;
        }

        public static bool IsSearching(this EntitySearchState searchState)
        {
            return (searchState == EntitySearchState.Looking);
        }

        public static bool IsValidForDisplayingResults(this EntitySearchState searchState)
        {
            if ((searchState == EntitySearchState.Looking) || (searchState == EntitySearchState.Reviewing) ||
                (searchState == EntitySearchState.Error))
                return true;

            return false;
        }

        public static bool HasResults(this IEntitySearchResults? results)
        {
            // Needs non-null results, a non-null results list and a positive total. An empty list
            // with a positive total still counts as having results.
            return results != null && results.Results != null && results.TotalCount > 0;
        }

        public static bool HasUsableResults(this IEntitySearchResults? results)
        {
            // True only when there is more than one result and all of them were returned:
            // TotalCount 4 with 4 returned is true, and TotalCount 4 with 2 returned is false.
            return results.HasResults() && results.TotalCount > 1 && results.TotalCount == results.Results!.Count;
        }

        public static bool HasManyResults(this IEntitySearchResults? results)
        {
            // The total reported is larger than the number of results returned.
            return results.HasResults() && results.TotalCount > results.Results!.Count;
        }

        public static bool HasSingleResult(this IEntitySearchResults? results)
        {
            // Decided by TotalCount alone, not by the length of the returned list.
            return results.HasResults() && results.TotalCount == 1;
        }
    }
}
