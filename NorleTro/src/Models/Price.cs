/*
 * Holds a redeemed prize with every value as text. PuntosUnidadTexto is built from App.TipoPunto
 * when the object is created, so a later change to the point name doesn't reach existing
 * instances.
 */
using System;
using NorleTro.Views;

namespace NorleTro.Models
{
    public class Price
    {
        public String IdPremio { get; set; }
        public String Nombre { get; set; }
        public String Cantidad { get; set; }
        public String FechaEntrega { get; set; }
        public String PuntosXUnidad { get; set; }
        public String PuntosUnidadTexto { get; set; } = App.TipoPunto + " C/U:";
        public String FechaDespacho { get; set; }
        public String NroGuia { get; set; }
        public String Estado { get; set; }
        }
}
