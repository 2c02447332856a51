/*
 * Turns a record search's state and results into short status text, a longer description and an
 * alert level. The text methods switch on EntitySearchState and defer to the result-count helpers.
 * Those helpers all build on HasResults, so null results or a null result list count as no
 * results. TotalCount can exceed the number of loaded items in Results, and that marks a partial
 * list.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using System;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions
{
    public static class EntitySearchExtensions
    {
        public static string GenerateDisplayText(this EntitySearchState state, MasterEntity? masterEntity,
            IEntitySearchResults results)
        {
            return GenerateDisplayText(state, masterEntity, results, false);
        }

        public static string GenerateDisplayTextShort(this EntitySearchState state, MasterEntity? masterEntity,
            IEntitySearchResults results)
        {
            return GenerateDisplayText(state, masterEntity, results, true);
        }

        /// <summary>
        /// isShort changes only the Dismissed text. Example: Searching with no loaded results gives
        /// the searching text, while Searching with 3 loaded results gives the match count.
        /// </summary>
        private static string GenerateDisplayText(
            EntitySearchState state,
            MasterEntity? masterEntity, 
            IEntitySearchResults results,
            bool isShort
            )
        {
            string text;

            switch (state)
            {
                // Returns null, not an empty string, when there is nothing to count.
                case EntitySearchState.None:
                    text = HasResults(results) ? GenerateResultCountText(results) : null;
                    break;

                case EntitySearchState.Searching:
                    text = HasResults(results)
                        ? GenerateResultCountText(results)
                        : Resources.DataModel_RmsSearchSearching;
                    break;

                case EntitySearchState.SearchComplete:
                    text = GenerateResultCountText(results);
                    break;

                case EntitySearchState.Linked:
                    text = Resources.DataModel_RmsSearchLinked;
                    break;

                case EntitySearchState.Dismissed:
                    text = isShort
                        ? Resources.DataModel_RmsSearchDismissedShort
                        : Resources.DataModel_RmsSearchDismissed;
                    break;

                case EntitySearchState.Failed:
                    text = Resources.DataModel_RmsSearchError;
                    break;

                // An undefined enum value throws instead of producing text.
                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }

            return text;
        }

        /// <summary>
        /// Linked and Dismissed have fixed descriptions. Every other state, Failed included,
        /// describes the result count.
        /// </summary>
        public static string GenerateDescriptionText(
            this EntitySearchState state,
            MasterEntity? masterEntity,
            IEntitySearchResults results)
        {
            string text;

            switch (state)
            {
                case EntitySearchState.None:
                    text = GenerateResultCountDescription(results);
                    break;

                case EntitySearchState.Searching:
                    text = GenerateResultCountDescription(results);
                    break;

                case EntitySearchState.SearchComplete:
                    text = GenerateResultCountDescription(results);
                    break;

                case EntitySearchState.Linked:
                    text = Resources.DataModel_RmsSearchLinkedDescription;
                    break;

                case EntitySearchState.Dismissed:
                    text = Resources.DataModel_RmsSearchDismissed;
                    break;

                case EntitySearchState.Failed:
                    text = GenerateResultCountDescription(results);
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }

            return text;
        }

        /// <summary>
        /// Null results and a zero total both give the no-match description, and a total of 1 gives
        /// the single-match text. Any larger total gives the many-matches text, which is not
        /// formatted with a count.
        /// </summary>
        public static string GenerateResultCountDescription(IEntitySearchResults results)
        {
            if (results == null)
            {
                return Resources.DataModel_RmsSearchNoRecordMatches;
            }

            if (results.TotalCount == 0)
            {
                return Resources.DataModel_RmsSearchNoRecordMatches;
            }

            if (HasSingleResult(results))
            {
                return Resources.DataModel_RmsSearchReviewMatchesSingle;
            }

            return Resources.DataModel_RmsSearchReviewMatchesManyCount;
        }

        /// <summary>
        /// Examples: TotalCount 250 with 100 loaded puts "100+" into the matches text, and
        /// TotalCount 7 with 7 loaded puts "7". A total of 1 gives the single-match text, and null
        /// results give null.
        /// </summary>
        public static string GenerateResultCountText(this IEntitySearchResults results)
        {
            if (results == null)
            {
                return null;
            }

            if (results.TotalCount == 0)
            {
                return Resources.DataModel_RmsSearchNoMatches;
            }

            if (HasSingleResult(results))
            {
                return Resources.DataModel_RmsSearchMatch;
            }

            if (HasManyResults(results))
            {
                return string.Format(Resources.DataModel_RmsSearchMatches, $"{results.Results.Count}+");
            }

            return string.Format(Resources.DataModel_RmsSearchMatches, $"{results.Results.Count}");
        }

        /// <summary>
        /// Alerts are ranked only for Searching or SearchComplete when results exist and all are loaded;
        /// any other case gives Low. The highest converted level wins by the enum's underlying
        /// value, and results with no alerts give Low.
        /// </summary>
        public static EntitySearchAlertLevel GenerateAlertLevel(this EntitySearchState state, IEntitySearchResults results)
        {
            if (IsValidForDisplayingResults(state) && state != EntitySearchState.Failed && HasResults(results) && !HasManyResults(results))
            {
                var entityAlerts = results.Results.SelectMany(x => x.Alerts);

                if (!entityAlerts.Any())
                {
                    return EntitySearchAlertLevel.Low;
                }

                return entityAlerts.Select(x => ConvertLevel(x.Level)).Max();
            }

            return EntitySearchAlertLevel.Low;
        }

        /// <summary>
        /// The level is truncated before matching, so 1.7 becomes 1 and maps to High, while 2 maps
        /// to Medium. Null and any other number give Low.
        /// </summary>
        private static EntitySearchAlertLevel ConvertLevel(double? level)
        {
            if (level.HasValue)
            {
                switch ((int)level.Value)
                {
                    case 0: return EntitySearchAlertLevel.Low;
                    case 1: return EntitySearchAlertLevel.High;
                    case 2: return EntitySearchAlertLevel.Medium;
                }
            }

            return EntitySearchAlertLevel.Low;
        }

        public static bool IsSearching(this EntitySearchState searchState)
        {
            return searchState == EntitySearchState.Searching;
        }

        public static bool IsValidForDisplayingResults(this EntitySearchState searchState)
        {
            return searchState == EntitySearchState.Searching ||
                   searchState == EntitySearchState.SearchComplete ||
                   searchState == EntitySearchState.Failed;
        }

        public static bool HasResults(this IEntitySearchResults results)
        {
            return results?.Results != null && results.TotalCount > 0;
        }

        /// <summary>
        /// True only for more than one result with every result loaded, for example TotalCount 3
        /// with 3 items. A single result never counts.
        /// </summary>
        public static bool HasUsableResults(this IEntitySearchResults results)
        {
            return HasResults(results) && results.TotalCount > 1 && results.TotalCount == results.Results.Count;
        }

        public static bool HasManyResults(this IEntitySearchResults results)
        {
            // True when the loaded list is shorter than the total, for example TotalCount 50 with
            // 20 items.
            return HasResults(results) && results.TotalCount > results.Results.Count;
        }

        public static bool HasSingleResult(this IEntitySearchResults results)
        {
            return HasResults(results) && results.TotalCount == 1;
        }
    }
}
