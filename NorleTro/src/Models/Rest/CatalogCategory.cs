/*
 * Catalog category used for display. Its computed members react to whether Mensaje has text: a
 * visibility flag and two Style lookups choose between "Temp" and "NoTemp" resources. Decoder
 * turns backslash-u escape sequences in Icono into the characters they encode, and MyProperty
 * exposes that result.
 */
using Prism.Ioc;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace NorleTro.Models.Rest
{
    public class CatalogCategory
    {
        public int IDCodigo { get; set; }
        public string CodigoTexto { get; set; }
        public string Descripcion1 { get; set; }
        public string RutaAbsolutaIcono { get; set; }
        public string Icono { get; set; }
        /// <summary>
        /// Runs Decoder over Icono on every read. Decoder's Regex.Replace throws
        /// ArgumentNullException when Icono is null.
        /// </summary>
        public string MyProperty
        {
            get
            {
                return Decoder(Icono);
            }
        }
        public int Cuantos { get; set; }
        public Error Error { get; set; }
        public string Mensaje { get; set; }

        /// <summary>
        /// True exactly when Mensaje is neither null nor empty, the same test the two Style
        /// properties below use.
        /// </summary>
        public bool VisibleMensajeTemp
        {
            get
            {
                if (!string.IsNullOrEmpty(Mensaje))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        public Style StylePaddingTemp
        {
            get
            {
                if (!string.IsNullOrEmpty(Mensaje))
                {
                    // The resource keys must exist in the application-level resources, since the
                    // indexer result is cast straight to Style.
                    return (Style)Xamarin.Forms.Application.Current.Resources["FrameCatalogTemp"];
                }
                else
                {
                    return (Style)Xamarin.Forms.Application.Current.Resources["FrameCatalogNoTemp"];
                }
            }
        }
        public Style LabelStyle
        {
            get
            {
                if (!string.IsNullOrEmpty(Mensaje))
                {
                    return (Style)Xamarin.Forms.Application.Current.Resources["TextLabelCatalogTemp"];
                }
                else
                {
                    return (Style)Xamarin.Forms.Application.Current.Resources["TextLabelCatalogNoTemp"];
                }
            }
        }
        /// <summary>
        /// Matches a backslash, a "u", then four ASCII letters or digits, and captures the four
        /// characters as Value.
        /// </summary>
        private static readonly Regex _regex = new Regex(@"\\u(?<Value>[a-zA-Z0-9]{4})", RegexOptions.Compiled);
        public string Decoder(string value)
        {
            return _regex.Replace(
                value,
                m => ((char)int.Parse(m.Groups["Value"].Value, System.Globalization.NumberStyles.HexNumber)).ToString());
        }
    }
}
