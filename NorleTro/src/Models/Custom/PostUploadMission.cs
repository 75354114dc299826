using Plugin.DeviceInfo;
using Xamarin.Essentials;

namespace NorleTro.Models.Custom
{
  /// <summary>
  /// Upload of mission evidence as base64 media, with the sizing and quality values.
  /// </summary>
  public  class PostUploadMission
    {
       
            /// <summary>
            /// Marca que indica que el retorno debe ser una A actividad o una A recurso, parámetro enviado desde versiones 2.0.0.* o superior 
            /// enviar en true
            /// </summary>
            public bool GrabarActividad { get; set; }
            public int IDMision { get; set; }
            public int IDActividad { get; set; }
            public int IDActividadRow { get; set; }
        /// <summary>Nombre del usuario que invoca el servicio.</summary>
        public string Usuario { get; set; }
            /// <summary>Password del usuario que invoca el servicio.</summary>
            public string Password { get; set; }
            /// <summary>Identificación de la sesión del usuario que invoca el servicio.</summary>
            public string SessionID { get; set; }

            /// <summary>
            /// Identificador del programa al cual se encuentra suscrito el usuario autenticado, para el cual se desea obtener los catálogos de premios
            /// </summary>
            public int IDEntidad { get; set; }
            public int IDIdioma { get; set; }
            public int IDRolAutenticado { get; set; }
            public int IDTipoEquipoOrigen { get; set; }
            /// <summary>
            /// Whole file as base64, which grows the payload by about a third; a 3 MB photo takes
            /// about 4 MB.
            /// </summary>
            public string recursoMediaStringBase64 { get; set; }
            public string DescripcionRecurso { get; set; }
            public int IDConcepto { get; set; }
            public int IDTipoRecurso { get; set; }
            public int IDProceso { get; set; }
            /// <summary>
            /// File extension of the encoded media.
            /// </summary>
            public string extensionNombreArchivo { get; set; }


            public int IDCuenta { get; set; }
            /// <summary>
            /// Media width and height in pixels.
            /// </summary>
            public int IntWidth { get; set; }
            public int IntHeight { get; set; }
            /// <summary>
            /// Scaling and quality factors sent with the upload.
            /// </summary>
            public int FactorWidth { get; set; }
            public int FactorHeight { get; set; }
            public int FactorCalidad { get; set; }

        

       
    }
}
