/*
 * Declares one synchronous, parameterless Initialize method returning nothing.
 */
namespace GARLELIO.FloatingLicenseServer.Application.Interfaces.Services
{
    public interface IDatabaseSeeder
    {
        void Initialize();
    }
}
