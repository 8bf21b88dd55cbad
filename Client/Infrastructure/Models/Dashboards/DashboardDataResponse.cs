using System;
using System.Collections.Generic;

namespace GARLELIO.FloatingLicenseServer.Client.Infrastructure.Models.Dashboards
{
    /// <summary>
    /// What the dashboard shows; the lists start empty so the page renders before the first fetch.
    /// </summary>
    public class DashboardDataResponse
    {
        /// <summary>
        /// True while the server holds a valid licence.
        /// </summary>
        public bool OnlineServer { get; set; }

        public int MaxConcurrentLimit { get; set; }

        public int CurrentConcurrentLimit { get; set; }

        public List<DashboardClientResponse> Clients { get; set; } = new List<DashboardClientResponse>();

        public List<DashboardFeatureResponse> Features { get; set; } = new List<DashboardFeatureResponse>();
    }

    /// <summary>
    /// One open client session.
    /// </summary>
    public class DashboardClientResponse
    {
        public string ClientName { get; set; }

        public DateTime? TimeOfConnection { get; set; }

        public List<int> JobIds { get; set; } = new List<int>();

        public string FeatureName { get; set; }

        public string IPAddress { get; set; }
    }

    /// <summary>
    /// One seat pool of the licence.
    /// </summary>
    public class DashboardFeatureResponse
    {
        public string Feature { get; set; }

        public int MaxConcurrent { get; set; }

        public int Available { get; set; }
    }
}
