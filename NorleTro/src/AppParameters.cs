/*
 * Holds the SOAP and REST endpoint addresses plus a user name and password as settable properties.
 */
using NorleTro.Helpers;
using Xamarin.Forms;

namespace NorleTro
{
    public class AppParameters

    {
        public string SoapUrl { get; set; }
        public string RestUrl { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }
}
