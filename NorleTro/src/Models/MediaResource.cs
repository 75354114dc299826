/*
 * Describes an uploaded image with its URLs, thumbnail, sequence and status. Registration date,
 * invoice points, status and status reason are all strings, so no parsing or conversion happens
 * here.
 */
namespace NorleTro.Models
{
    public class MediaResource
    {
        public string DescripcionRecurso { get; set; }
        public int IdCodigo1 { get; set; }
        public int IdCodigo2 { get; set; }
        public int Secuencial { get; set; }
        public string UrlImagen { get; set; }
        public string UrlImagenMiniatura { get; set; }
        public string FechaRegistro { get; set; }
        public string PuntosFactura { get; set; }
        public string DescripcionCausalEstado { get; set; }
        public string EstadoImagen  { get; set; }
    }
}
