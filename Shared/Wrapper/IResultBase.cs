using System.Collections.Generic;

namespace GARLELIO.FloatingLicenseServer.Shared.Wrapper
{
    /// <summary>
    /// Outcome of a call: whether it succeeded and the messages that say why.
    /// </summary>
    public interface IResultBase
    {
        List<string> Messages { get; set; }

        bool Succeeded { get; set; }
    }
}
