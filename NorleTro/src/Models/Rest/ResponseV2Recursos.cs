/*
 * Service reply about an uploaded resource. It holds the name, concept and code, account, image
 * type, full and thumbnail image URLs, state and informative text, a destination URL, invoice
 * points, and the state cause. It also holds an Error from the custom models namespace, which is
 * why that namespace is imported.
 */
using NorleTro.Models.Custom;

namespace NorleTro.Models.Rest
{
        public class ResponseV2Recursos
        {
            public string NombreRecurso { get; set; }
            public int IDConcepto { get; set; }
            public int IDCodigo1 { get; set; }
            public int IDCuenta { get; set; }
            public int IDTipoImagen { get; set; }
            public string URLImagen { get; set; }
            public string URLImagenMiniatura { get; set; }
            public int IDEstado { get; set; }
            public string EstadoImagen { get; set; }
            public string TextoInformativo { get; set; }
            public string URLDestino { get; set; }
            public string Auxiliar1 { get; set; }
            public int IDImagen { get; set; }
            public double PuntosFactura { get; set; }
            public string DescripcionCausalEstado { get; set; }

            public Error Error { get; set; }
        }

      
  
}
