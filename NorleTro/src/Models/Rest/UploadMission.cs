/*
 * Result of uploading evidence for a mission activity. It holds errors, the app image resources
 * with their state and URLs, invoice resources, the account's activity status, and the id of the
 * stored resource.
 */
using System;
using System.Collections.Generic;
using NorleTro.Models.Custom;

namespace NorleTro.Models.Rest
{
    public class UploadMission
    {
        public List<LstErrore> lstErrores { get; set; }
        public List<LstRecursoApp> LstRecursoApp { get; set; }
        /// <summary>
        /// Invoice resources are untyped objects, unlike the typed LstRecursoApp list above.
        /// </summary>
        public List<object> LstRecursoFactura { get; set; }
        public CuentaMisionActividad cuentaMisionActividad { get; set; }
        public int IDCuentaMisionActividadRecurso { get; set; }
    }

    /// <summary>
    /// One image resource. It carries the image and its thumbnail, both as stored values and as
    /// URLs, with its state, informative text, destination URL and image id.
    /// </summary>
    public class LstRecursoApp
    {
        public int IDConcepto { get; set; }
        public int IDCodigo1 { get; set; }
        public int IDCodigo2 { get; set; }
        public int Secuencial { get; set; }
        public int IDCuenta { get; set; }
        public int IDTipoImagen { get; set; }
        /// <summary>
        /// Imagen and ImagenMiniatura hold the image data or names, while URLImagen and
        /// URLImagenMiniatura hold their addresses.
        /// </summary>
        public string Imagen { get; set; }
        public string ImagenMiniatura { get; set; }
        public string URLImagen { get; set; }
        public string URLImagenMiniatura { get; set; }
        public int IDProceso { get; set; }
        public int IDEstado { get; set; }
        public string EstadoImagen { get; set; }
        public string TextoInformativo { get; set; }
        public string URLDestino { get; set; }
        public string Auxiliar1 { get; set; }
        public int IDImagen { get; set; }
    }

    /// <summary>
    /// Status of one activity inside a mission for an account. It covers the activity state, the
    /// grading state with its reason, and a temporary lock.
    /// </summary>
    public class CuentaMisionActividad
    {
        public int IDMision { get; set; }
        public string NombreMision { get; set; }
        public int IDActividad { get; set; }
        public string NombreActividad { get; set; }
        public int IDCuenta { get; set; }
        public int CuentaIDActividad { get; set; }
        public int IDActividadRow { get; set; }
        public int CuentaIDEstadoActividad { get; set; }
        public string CuentaEstadoActividad { get; set; }
        public int IDEstadoCalificacion { get; set; }
        public string EstadoCalificacion { get; set; }
        public int IDCausalCalificacion { get; set; }
        public string CausalCalificacion { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so an absent lock date cannot be told apart from a real one by
        /// null.
        /// </summary>
        public DateTime FechaBloqueoTemporal { get; set; }
        /// <summary>
        /// Bloqueada is a separate flag, so read it alongside FechaBloqueoTemporal to know the lock
        /// state.
        /// </summary>
        public bool Bloqueada { get; set; }

    }
}
