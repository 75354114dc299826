using System.Globalization;
using System.Text;

namespace NorleTro.DataAccess
{
    /// <summary>
    /// Text helpers for search: the public home of the logic CatalogProgram keeps privately.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// Decomposes to FormD, drops combining marks, then recomposes: "canción" becomes
        /// "cancion".
        /// </summary>
        public static string RemoveDiacritics(this string text)
        {
            var normalizedString = text.Normalize(NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();

            foreach (var c in normalizedString)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(c);
                }
            }

            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
