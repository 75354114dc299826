using Xamarin.Forms;

namespace NorleTro.Helpers
{
    /// <summary>
    /// Image laid behind a page's content; the pages set nothing on it but its grid row.
    /// </summary>
    public class CustomPageOnlyImage : Image
    {
    }
}
