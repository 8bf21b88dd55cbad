using System.Collections.Generic;

namespace GARLELIO.FloatingLicenseServer.Shared.Wrapper
{
    /// <summary>
    /// One page of rows; filled by QueryableExtensions.ToPaginatedListAsync.
    /// </summary>
    public class PaginatedResult<T> : Result, IPaginatedResult<T>
    {
        public List<T> Data { get; set; }

        public int TotalCount { get; set; }

        public int PageSize { get; set; }

        public int CurrentPage { get; set; }
    }
}
