/*
 * Upload metadata for a V2 resource: description, concept, code, account, resource type, file
 * extension, language and program. It also has an optional mission, activity, latitude, longitude,
 * altitude and prorate count, and a DataAdicionalRecursosV2 block with extra data.
 */
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using NorleTro.Helpers;
using NorleTro.Models.Enums;
using NorleTro.Models.Rest;
using Xamarin.Essentials;

namespace NorleTro.Models.Rest
{
    public class V2Recursos
    {
        public string Descripcion { get; set; }
        public int IDConcepto { get; set; }
        public int IDCodigo { get; set; }
        public int IDCuenta { get; set; }
        public string ExtensionData { get; set; }
        public int IDTipoRecurso { get; set; }
        /// <summary>
        /// The nullable fields stay null when not set, unlike the plain int fields, which default
        /// to zero.
        /// </summary>
        public int? IDMision { get; set; }
        public int? IDActividad { get; set; }
        public double? Latitud { get; set; }
        public double? Longitud { get; set; }
        public double? Altitud { get; set; }
        public int? CantidadProrrateo { get; set; }
        public int IDIdioma { get; set; }
        public string ExtensionArchivo { get; set; }
        public int IDPrograma { get; set; }
        public DataAdicionalRecursosV2 DataAuxiliar { get; set; }
    }
}
