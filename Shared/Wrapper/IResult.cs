namespace GARLELIO.FloatingLicenseServer.Shared.Wrapper
{
    /// <summary>
    /// Outcome of a call that carries data.
    /// </summary>
    public interface IResult<out T> : IResultBase
    {
        T Data { get; }
    }
}
