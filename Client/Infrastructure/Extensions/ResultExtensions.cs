using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;

namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Extensions
{
    /// <summary>
    /// Reads the server's JSON results; an answer without JSON (such as 401) becomes a failed result
    /// naming the status.
    /// </summary>
    public static class ResultExtensions
    {
        public static async Task<IResult<T>> ToResult<T>(this HttpResponseMessage response)
        {
            // The check is on the media type, not the status, so an error answered as JSON still
            // reads as a result with the server's own messages.
            if (!IsJson(response))
            {
                return Result<T>.Fail(StatusText(response));
            }
            return await response.Content.ReadFromJsonAsync<Result<T>>();
        }

        public static async Task<IPaginatedResult<T>> ToPaginatedResult<T>(this HttpResponseMessage response)
        {
            if (!IsJson(response))
            {
                // An empty Data list lets callers bind the page without a null check.
                return new PaginatedResult<T> { Messages = new List<string> { StatusText(response) }, Data = new List<T>() };
            }
            return await response.Content.ReadFromJsonAsync<PaginatedResult<T>>();
        }

        private static bool IsJson(HttpResponseMessage response)
        {
            // Only the media type is compared, so a charset parameter still matches, while other
            // JSON types such as problem+json do not.
            return response.Content.Headers.ContentType?.MediaType == "application/json";
        }

        private static string StatusText(HttpResponseMessage response)
        {
            // For example "The server answered 401 Unauthorized."
            return $"The server answered {(int)response.StatusCode} {response.ReasonPhrase}.";
        }
    }
}
