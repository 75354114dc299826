/*
 * Entries for the app's access menu. Each MenusAcceso row carries page and menu IDs, an access
 * flag, display text, an optional counter badge, per-item labels and an optional nested
 * SubMenuSeccion. Each row also derives its icon and icon background from IDMenu. SubMenuSeccion
 * and MenuSeccion group rows under a title, so a section holds MenusAcceso rows that can in turn
 * point to another section. The two lookups are stateless switches and are recomputed on every
 * read.
 */
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class MenusAcceso
    {
        public string PageName { get; set; }
        public int IDPagina { get; set; }
        public int IDMenu { get; set; }
        public bool PermiteAcceso { get; set; }
        public string MenuTexto { get; set; }
        public string Descripcion { get; set; }
        public string ConteoTestigo { get; set; }
        public bool esVisibleConteoTestigo { get; set; }
        public int LongitudCirculoTestigo { get; set; }
        /// <summary>
        /// Optional nested section whose SubMenus are again MenusAcceso rows, so menus nest as deep
        /// as the data supplies.
        /// </summary>
        public SubMenuSeccion SubMenuSeccion { get; set; }
        public Dictionary<string, string> Labels { get; set; }

        public string SVGIcon
        {
            get
            {
                switch (IDMenu)
                {
                    case -1:
                        return "resource://NorleTro.Images.Puntos.svg";
                    case 913:
                        return "";
                    case 914:
                        return "";
                    case 915:
                        return "";
                    case 917:
                        return "resource://NorleTro.Images.Catalogo.svg";
                    case 916:
                        return "resource://NorleTro.Images.Noticias.svg";
                    case 918:
                        return "resource://NorleTro.Images.Misiones.svg";
                    case 919:
                        return "resource://NorleTro.Images.Contactenos.svg";
                    case 920:
                        return "resource://NorleTro.Images.Notificaciones.svg";
                    case 921:
                        return "resource://NorleTro.Images.Factura.svg";
                    case 944:
                        return "resource://NorleTro.Images.EscanearCodigo.svg";
                    case 961:
                        return "resource://NorleTro.Images.PagosServicios2.svg";
                    case 965:
                        return "resource://NorleTro.Images.TransferirPuntos.svg";
                    case 967:
                        return "resource://NorleTro.Images.PuntosxDinero.svg";
                    case 987:
                        return "resource://NorleTro.Images.Beneficios.svg";
                    case 988:
                        return "resource://NorleTro.Images.PuntosDaviplata.svg";
                    case 968:
                        return "resource://NorleTro.Images.Pedidos.svg";
                    case 1064:
                        return "resource://NorleTro.Images.TrackingCodigo.svg";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Returns a #RRGGBB hex color for IDMenu, listing the same IDs as SVGIcon. Unlike SVGIcon,
        /// the default here is a color, #FFDAF5, the same value as IDMenu -1. So an unlisted ID
        /// such as 0 gets an empty icon but still a background, while 913, 914 and 915 return an
        /// empty string.
        /// </summary>
        public string BgIcon
        {
            get
            {
                switch (IDMenu)
                {
                    case -1:
                        return "#FFDAF5";
                    case 913:
                        return "";
                    case 914:
                        return "";
                    case 915:
                        return "";
                    case 917:
                        return "#FEE0DC";
                    case 916:
                        return "#FFE7DC";
                    case 918:
                        return "#D0EDFF";
                    case 919:
                        return "#F6F4D0";
                    case 920:
                        return "#D0DDFC";
                    case 921:
                        return "#FFE3F9";
                    case 944:
                        return "#E4FFE3";
                    case 961:
                        return "#D6D0FF";
                    case 965:
                        return "#FFD7D7";
                    case 967:
                        return "#FFFBE3";
                    case 987:
                        return "#FECDDB";
                    case 988:
                        return "#F84F45";
                    case 968:
                        return "#FFF9D0";
                    case 1064:
                        return "#D6D0FE";
                    default: return "#FFDAF5";
                }
            }
        }
    }

    /// <summary>
    /// Titled group of menu rows, used as the nested section of a MenusAcceso.
    /// </summary>
    public class SubMenuSeccion
    {
        public string Titulo { get; set; }
        public List<MenusAcceso> SubMenus { get; set; }
    }

    /// <summary>
    /// Same shape as SubMenuSeccion: a title plus a list of MenusAcceso rows.
    /// </summary>
    public class MenuSeccion
    {
        public string Titulo { get; set; }
        public List<MenusAcceso> SubMenus { get; set; }
    }
}
