/*
 * Response envelope whose Data lists establishments. Each item pairs an IDPersonaEstablecimiento
 * with a full name.
 */
using System.Collections.Generic;

namespace NorleTro.Models.Rest
{
    public class EstablecimientoNombres
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public List<DataEstablecimientoNombres> Data { get; set; }
    }
    public class DataEstablecimientoNombres
    {
        public int IDPersonaEstablecimiento { get; set; }
        public string NombreCompleto { get; set; }
    }
}
