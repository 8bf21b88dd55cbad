using System.Collections.Generic;

namespace GARLELIO.FloatingLicenseServer.Shared.Wrapper
{
    /// <summary>
    /// One page of a query together with the figures a pager needs.
    /// </summary>
    public interface IPaginatedResult<T> : IResultBase
    {
        List<T> Data { get; set; }

        int TotalCount { get; set; }

        int PageSize { get; set; }

        int CurrentPage { get; set; }
    }
}
