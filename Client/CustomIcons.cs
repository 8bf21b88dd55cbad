/*
 * Holds one SVG path element as a verbatim string, for the client to render as a custom icon.
 */
namespace GARLELIO.FloatingLicenseServer.Client
{
    using System.Diagnostics.CodeAnalysis;

    [ExcludeFromCodeCoverage]
    public class CustomIcons
    {
        /// <summary>
        /// Expression-bodied, so each read returns the same literal; the doubled quotes are
        /// verbatim-string escapes that become plain quotes in the markup.
        /// </summary>
        public static string GARLELIOIcon => @"<path d=""M16.7,36.64V7.49H0V0H44V7.49H27.33V36.64Zm63.8,0L71.64,24.48H58.4V36.64H48V0H76.06C86.85,0,90.94,3.91,90.94,12.27c0,6.3-2.56,9.77-8.35,11.34l10.4,13Zm-22.1-29V17.2H75.61c3.47,0,4.77-.92,4.77-4.83s-1.31-4.72-4.77-4.72Zm51.58,29c-11.19,0-15.28-3.42-15.28-10.8S98.79,15,110,15h16c-.17-4.29-1.59-7.33-7.84-7.33H95.72V0h23.92c10.91,0,16.93,5.1,16.93,16V36.65H110Zm16-15.42H110c-3.35,0-4.72.76-4.72,4.18s1.36,4.13,4.72,4.13h16Zm31.59,15.42c-10.85,0-16.820-5.86-16.82-18.29S146.68,0,157.54,0h22.78V7.66H159.19c-6.59,0-7.840,3.8-7.84,10.69S152.6,29,159.19,29h21.13v7.6Zm43.46,0c-10.85,0-16.82-5.86-16.82-18.29S190.14,0,201,0h22.78V7.66H202.65c-6.59,0-7.84,3.8-7.84,10.69S196.06,29,202.65,29h21.13v7.6Z""/>";        
    }
}
