/*
 * Display rows for a points ranking and for map locations. The ranking row formats its own
 * position and points text.
 */
using System;


namespace NorleTro.Models
{
    public class transaccionAgrupado
    {
        public int Posicion { get; set; }
        public int IDPersonaAfiliado { get; set; }
        public string PersonaAfiliada { get; set; }
        public double Puntos { get; set; }
        public string Imagen { get; set; }
        /// <summary>
        /// Prefixes Posicion with "Top #", so position 3 gives "Top #3".
        /// </summary>
        public string PosicionTop { get { return "Top #" + Posicion.ToString(); } }
        /// <summary>
        /// Formats Puntos with N0 in the current culture: rounded to a whole number, with group
        /// separators and two spaces before ptos. For example, 12345.6 reads "12,346  ptos" under
        /// en-US.
        /// </summary>
        public string TextoPuntos { get { return String.Format("{0:N0}  ptos", Puntos); } }
    }

    public class Ubicaciones
    {
        public string nombre { get; set; }
        public double latitud { get; set; }
        public double longitud { get; set; }
        public object imagen { get; set; }
    }
}
