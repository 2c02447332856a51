namespace Pelravel.Responder.Core.GatewayClients.Generated.Search;

[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
public interface ISearchClient
{
    /// <summary>Query without filters based on SearchExpression</summary>
    /// <returns>Query Command success</returns>
    /// <exception cref="SearchException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<QueryV2> PostV2QueryAsync(QueryV2Body body);

    /// <summary>Query without filters based on SearchExpression</summary>
    /// <returns>Query Command success</returns>
    /// <exception cref="SearchException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<QueryV2> PostV2QueryAsync(QueryV2Body body, System.Threading.CancellationToken cancellationToken);

    /// <summary>Get you Query from the query guid</summary>
    /// <returns>Query Command success</returns>
    /// <exception cref="SearchException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<QueryV2> RetrieveV2QueryByIdAsync(string id);

    /// <summary>Get you Query from the query guid</summary>
    /// <returns>Query Command success</returns>
    /// <exception cref="SearchException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<QueryV2> RetrieveV2QueryByIdAsync(string id, System.Threading.CancellationToken cancellationToken);

    /// <summary>Get Search Response</summary>
    /// <returns>Query Command success</returns>
    /// <exception cref="SearchException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<SearchResponse> GetSearchResponseByIdAsync(string tenant, string user, string id);

    /// <summary>Get Search Response</summary>
    /// <returns>Query Command success</returns>
    /// <exception cref="SearchException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<SearchResponse> GetSearchResponseByIdAsync(string tenant, string user, string id, System.Threading.CancellationToken cancellationToken);
}
