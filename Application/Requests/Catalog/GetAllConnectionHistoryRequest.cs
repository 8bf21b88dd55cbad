/*
 * Carries paging, ordering and a search string for a connection history query, all set through one
 * constructor.
 */
namespace GARLELIO.FloatingLicenseServer.Application.Requests.Catalog
{
    /// <summary>
    /// Request class to used to handle a GetAllConnectionHistory query
    /// </summary>
    public class GetAllConnectionHistoryRequest : PagedRequest
    {
        public string SearchString { get; set; }
        
        /// <summary>
        /// Stores every value unchanged, with no validation or defaults.
        /// </summary>
        public GetAllConnectionHistoryRequest (int pageNumber, int pageSize, string searchString, string[] orderBy)
        {
            this.PageNumber = pageNumber;
            this.PageSize = pageSize;
            this.SearchString = searchString;
            this.OrderBy = orderBy;
        }
    }
}
