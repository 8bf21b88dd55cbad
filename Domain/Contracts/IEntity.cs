/*
 * Defines the integer Id contract, implemented here by ClientUser.
 */
namespace GARLELIO.FloatingLicenseServer.Domain.Contracts
{
    public interface IEntity
    {
        public int Id { get; set; }
    }
}
