/*
 * Models catalog awards and the data that travels with them: features, shipping address and
 * redemption parameters. CatalogAwards adds computed members for display and search: formatted
 * points, an image picked by award type, and a search key built from Nombre and Descripcion.
 * RedencionParametros describes one input asked for at redemption, and its IsTexto and IsDate
 * flags classify that input. DateMax reads its limit from the attached ValoresReglas. Every
 * computed member is recalculated on each read, so nothing is cached.
 */
using System;
using System.Collections.Generic;
using NorleTro.DataAccess;
namespace NorleTro.Models.Rest
{
    #nullable enable
    /// <summary>
    /// Nullable annotations are on for this block, but only FechaFinVigencia is declared nullable
    /// among the reference-typed members.
    /// </summary>
    public class CatalogAwards
    {
        public int NroRegistro { get; set; }
        public int IDCampana { get; set; }
        public string CodigoAnterior { get; set; }
        public string ObsGarantia { get; set; }
        public int IDCatalogo { get; set; }
        public int IDPremio { get; set; }
        public string Nombre { get; set; }
        public string NombreCorto { get; set; }
        public string NombreAbreviado { get; set; }
        public string Descripcion { get; set; }
        public int IDCategoria { get; set; }
        public string ImagenRutaAbs { get; set; }
        public string ImagenApaisadaRutaAbs { get; set; }
        public int NumeroPiezas { get; set; }
        public int IDEstado { get; set; }
        public double Puntos { get; set; }
        public bool EsCombo { get; set; }
        public int CantidadMinARedimir { get; set; }
        public bool AltaRotacion { get; set; }
        public bool ExcluirRedencion { get; set; }
        public bool RedimirCalendarioHabilitado { get; set; }
        public string RedencionObservacion { get; set; }
        public int TotalRegs { get; set; }
        public List<LstCaracteristica> lstCaracteristicas { get; set; }
        public List<object> lstDireccionesEntrega { get; set; }
        public Error Error { get; set; }
        public int IDTipoPremio { get; set; }
        public string DescripcionTipoPremio { get; set; }
        public string UUID { get; set; }
        public string Imagen { get; set; }
        public int IDClasePremio { get; set; }
        public List<RedencionParametros> ParametrosRedimir { get; set; }
        public DireccionEnvio DireccionEnvio { get; set; }
        /// <summary>
        /// Kept as an optional string rather than a DateTime, so any date parsing is left to
        /// whoever reads it.
        /// </summary>
        public string? FechaFinVigencia { get; set; }
        public int IDPersona { get; set; }
        /// <summary>
        /// Formats Puntos with N0, which gives no decimals and culture group separators, then
        /// appends App.TipoPunto. For example, 12500.6 in an en-US culture gives "12,501" plus the
        /// point-type text.
        /// </summary>
        public string PuntosTexto { get { return string.Format("{0:N0} {1}", Puntos, App.TipoPunto); } }
        /// <summary>
        /// Reads App.TipoPunto on every access, so it follows that value if it changes after the
        /// award is loaded.
        /// </summary>
        public string TipoPunto { get { return App.TipoPunto; } }
        public string ImageTipoPremio
        {
            get
            {
                // Maps IDTipoPremio 1, 2 and 3 to three image file names. Any other value,
                // including the default 0, yields an empty string.
                switch (IDTipoPremio)
                {
                    case 1:
                        return "promo.png";
                    case 2:
                        return "oferta.png"; 
                    case 3:
                        return "nuevo.png";
                    default:
                        return string.Empty;
                }
            }

        }

        public string ValorBusqueda
        {
            get
            {
                // C# string concatenation treats a null Nombre or Descripcion as empty, so a null
                // Descripcion still yields the name plus a trailing space. The combined text is
                // then passed through Helpers.RemoveDiacritics.
                return DataAccess.Helpers.RemoveDiacritics((Nombre + " " + Descripcion));
            }
        }

        public int Cantidad { get; set; }

    }

    /// <summary>
    /// Rule values for a redemption parameter; DateMax uses MAX as its upper bound.
    /// </summary>
    public class ValoresReglas
    {
        public DateTime? MAX { get; set; }
    }

    /// <summary>
    /// One input requested when redeeming. TipoDato selects how the input is treated through
    /// IsTexto and IsDate.
    /// </summary>
    public class RedencionParametros
    {
        public string AplicaPorItem { get; set; }
        public string AplicaEnConfirmacion { get; set; }
        public string IDTabla { get; set; }
        public string IDCodigo { get; set; }
        public string Descripcion { get; set; }
        public string TipoDato { get; set; }
        public string ExpresionRegular { get; set; }
        public string MensajeError { get; set; }
        public string Valor { get; set; }
        public string IDPrograma { get; set; }

        public bool IsTexto
        {
            get
            {
                // The comparison is ordinal and case-sensitive, so only an exact "C" counts as
                // text.
                if (TipoDato == "C")
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsDate
        {
            get
            {
                // Only an exact uppercase "D" marks the parameter as a date.
                if (TipoDato == "D")
                {
                    return true;
                }
                return false;
            }
        }

        public DateTime? Maxdate
        {
            get
            {
                // Returns the current local time on each read, so it is never null despite its
                // nullable type.
                return DateTime.Now;
            }
        }


        public DateTime? CurrentDate { get; set; }
        public ValoresReglas ValoresReglas { get; set; }

        public DateTime? DateMax
        {
            get
            {
                // Needs ValoresReglas to be non-null before it is read. It returns MAX when set
                // and otherwise the current local time.
                return this.ValoresReglas.MAX.HasValue ? this.ValoresReglas.MAX.Value : DateTime.Now;
            }
        }

        public DateTime? ValorDefault { get; set; }
    }
    /// <summary>
    /// One feature of an award, tagged with its category. Atributos is untyped.
    /// </summary>
    public class LstCaracteristica
    {
        public int IDCaracteristica { get; set; }
        public string Descripcion { get; set; }
        public bool Vigente { get; set; }
        public int IDCategoria { get; set; }
        public string Categoria { get; set; }
        public List<object> Atributos { get; set; }
    }

    /// <summary>
    /// Shipping address attached to an award, with a flag for whether it may be modified and an
    /// untyped error list.
    /// </summary>
    public class DireccionEnvio
    {
        public string DireccionCompleta { get; set; }
        public int IDDireccion { get; set; }
        public int IDPersona { get; set; }
        public bool AutorizadaEnvioPremios { get; set; }
        public int IDTipoDireccion { get; set; }
        public string TipoDireccion { get; set; }
        public string Direccion { get; set; }
        public int IDCiudad { get; set; }
        public string Ciudad { get; set; }
        public string Departamento { get; set; }
        public string Pais { get; set; }
        public string Barrio { get; set; }
        public string Telefono { get; set; }
        public int IDPrograma { get; set; }
        public int IDPremio { get; set; }
        public bool PermiteModificacion { get; set; }
        public List<object> lstErrores { get; set; }
    }
}
#nullable disable
