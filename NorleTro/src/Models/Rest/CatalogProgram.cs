/*
 * Catalog record with name, type, status and an image URL. It also holds a static helper that
 * strips combining accent marks from text.
 */
using System;
using System.Globalization;
using System.Text;

namespace NorleTro.Models.Rest
{
    public class CatalogProgram
    {
        public int IDCatalogo { get; set; }
        public string Nombre { get; set; }
        public int IDTipoCatalogo { get; set; }
        public int IDEstado { get; set; }
        public string Descripcion { get; set; }
        public string Observaciones { get; set; }
        public string UrlImageAlianza { get; set; }
        public Error Error { get; set; }
        static string RemoveDiacritics(string text)
        {
            // FormD splits accented letters into a base letter plus combining marks, so dropping
            // NonSpacingMark characters removes the accents; for example, "á" becomes "a".
            var normalizedString = text.Normalize(NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();

            foreach (var c in normalizedString)
            {
                var unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(c);
                if (unicodeCategory != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(c);
                }
            }

            // Recomposing to FormC keeps any remaining combined sequences in their composed form.
            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
