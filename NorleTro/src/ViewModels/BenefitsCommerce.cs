/*
 * Data holder for a benefit or reward record, with nested Error and DireccionEnvio objects. Two
 * read-only properties derive display values: a discount label from Puntos and a flag saying
 * whether the end date is worth showing.
 */
using System;
using System.Collections.Generic;

namespace NorleTro.ViewModels
{
    public class BenefitsCommerce
    {
        /// <summary>
        /// Treats Puntos as a fraction: 0.5 gives "50% de descuento". Double.ToString uses the
        /// current culture, so a fractional percentage may show a comma or a dot.
        /// </summary>
        public String DescuentoVisible { get { return (Puntos * 100).ToString() + "% de descuento"; } }
        public String NombreComercio { get; set; }
        public int NroRegistro { get; set; }
        public int IDCampana { get; set; }
        public String CodigoAnterior { get; set; }
        public String ObsGarantia { get; set; }
        public int IDCatalogo { get; set; }
        public int IDPremio { get; set; }
        public String Nombre { get; set; }
        public String NombreCorto { get; set; }
        public String Descripcion { get; set; }
        public int IDCategoria { get; set; }
        public String ImagenRutaAbs { get; set; }
        public int NumeroPiezas { get; set; }
        public int IDEstado { get; set; }
        public Double Puntos { get; set; }
        public Boolean EsCombo { get; set; }
        public int CantidadMinARedimir { get; set; }
        public Boolean AltaRotacion { get; set; }
        public Boolean ExcluirRedencion { get; set; }

        public Boolean RedimirCalendarioHabilitado { get; set; }
        public String RedencionObservacion { get; set; }
        public int TotalRegs { get; set; }
        public List<Object> lstCaracteristicas { get; set; }
        public List<Object> lstDireccionesEntrega { get; set; }
        public Error Error { get; set; }
        public int IDTipoPremio { get; set; }
        public String DescripcionTipoPremio { get; set; }
        public String UUID { get; set; }
        public String Imagen { get; set; }
        public int IDClasePremio { get; set; }
        public List<Object> ParametrosRedimir { get; set; }
        public DireccionEnvio DireccionEnvio { get; set; }

        public DateTime? FechaFinVigencia { get; set; }

        /// <summary>
        /// True only when FechaFinVigencia is set, is neither DateTime.MinValue nor
        /// DateTime.MaxValue, and is not the 2999-12-31 placeholder.
        /// </summary>
        public Boolean FechaFinVigenciaVisible
        {
            get
            {
                Boolean flag = false;
                if (FechaFinVigencia != null && FechaFinVigencia != DateTime.MinValue && FechaFinVigencia != DateTime.MaxValue)
                {
                    // Compares only the date part, so any time of day on 2999-12-31 still counts
                    // as no real end date.
                    if (FechaFinVigencia != null && new DateTime(2999, 12, 31).Date != ((DateTime)FechaFinVigencia).Date)
                    {
                        flag = true;
                    }
                }

                return flag;
            }
        }

        public int IDPersona { get; set; }
    }
}
