/*
 * Pages an EF Core query. It counts all rows, normalises the page number and size, and moves an
 * out-of-range page to the last page. It then fetches that slice and returns it as a successful
 * paged result.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;
using GARLELIO.FloatingLicenseServer.Application.Exceptions;
using GARLELIO.FloatingLicenseServer.Shared.Wrapper;

namespace GARLELIO.FloatingLicenseServer.Application.Extensions
{
    /// <summary>
    /// Class for handling entity pagination
    /// </summary>
    public static class QueryableExtensions
    {
        /// <summary>
        /// Method for manually handling EF pagination
        /// </summary>
        public static async Task<IPaginatedResult<T>> ToPaginatedListAsync<T>(this IQueryable<T> queryable, int pageNumber, int pageSize)
            where T : class
        {
            if(queryable is null)
            {
                throw new ApiException();
            }

            // The count runs before Skip/Take, so TotalCount covers the whole query, not the page.
            var count = await queryable.CountAsync();

            pageNumber = pageNumber <= 0 ? 1 : pageNumber;
            // Only zero is replaced by 10; any other value is used as given.
            pageSize = pageSize == 0 ? 10 : pageSize;

            int totalPages = (int)Math.Ceiling(count / (double)pageSize);

            // For example, 25 rows at size 10 give 3 pages, so page 7 becomes 3. With no rows,
            // totalPages is 0 and the page becomes 1.
            pageNumber = pageNumber <= totalPages ? pageNumber : Math.Max(totalPages, 1);

            var items = await queryable.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToListAsync();

            return new PaginatedResult<T>
            {
                Succeeded = true,
                Data = items,
                TotalCount = count,
                PageSize = pageSize,
                CurrentPage = pageNumber
            };
        }
    }
}
