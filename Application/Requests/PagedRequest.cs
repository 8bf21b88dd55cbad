namespace GARLELIO.FloatingLicenseServer.Application.Requests
{
    /// <summary>
    /// Abstract class used for handling pagination requests
    /// </summary>
    public abstract class PagedRequest
    {
        /// <summary>
        /// Number of records to be returned in a single call
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// Current page
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// Order by request object
        /// </summary>
        public string[] OrderBy { get; set; }
    }
}
