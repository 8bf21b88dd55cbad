using System.IO;
using System.Xml;


/// <summary>An XML document read whole from a stream when built, so the stream may be closed right after.</summary>
internal class LicenseStreamReader : XmlDocument
{
    internal LicenseStreamReader(Stream stream)
    {
        Load(stream);
    }
}
