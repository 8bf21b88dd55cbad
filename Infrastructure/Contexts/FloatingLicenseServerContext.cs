using System;
using GARLELIO.FloatingLicenseServer.Domain.Entities;
using GARLELIO.FloatingLicenseServer.Infrastructure.Models.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace GARLELIO.FloatingLicenseServer.Infrastructure.Contexts
{
    /// <summary>
    /// Identity tables plus the client sessions, stored in SQLite.
    /// </summary>
    public class FloatingLicenseServerContext : IdentityDbContext<User>
    {
        public FloatingLicenseServerContext(DbContextOptions<FloatingLicenseServerContext> options) : base(options)
        {
        }

        public DbSet<ClientUser> ClientUsers { get; set; }

        /// <summary>
        /// SQLite cannot order or compare DateTimeOffset; stored as binary numbers, the times sort
        /// and compare in SQL.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            configurationBuilder.Properties<DateTimeOffset>().HaveConversion<DateTimeOffsetToBinaryConverter>();
        }
    }
}
