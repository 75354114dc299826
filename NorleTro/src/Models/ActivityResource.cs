/*
 * Holds one resource attached to a mission activity, and computes view-ready values from its raw
 * ids. IDTipoMedio selects video (2) or image (1). Combined with IDTipoRecurso equal to 1, it
 * marks informative items. IdEstadoCalificacion drives the approval text. JsonData carries a
 * serialized DataImagen, and its Results list decides whether a label list shows and how tall it
 * is. MissionResource is a separate, flatter shape whose HtmlVideo is a plain settable property,
 * not a computed one.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace NorleTro.Models
{
    public class ActivityResource
    {
        public int IDRecursoRow { get; set; }
        public int IDRecurso { get; set; }
        public int IDMision { get; set; }
        public int IDActividad { get; set; }
        public int IDTipoRecurso { get; set; }
        public int IDTipoMedio { get; set; }
        public string RutaRecurso { get; set; }
        public int IDEstado { get; set; }

        /// <summary>
        /// Wraps RutaRecurso as the src of an iframe that fills the whole page, but only for video
        /// resources. Any other media type gets an empty HtmlWebViewSource, so a bound web view
        /// still receives a non-null source.
        /// </summary>
        public HtmlWebViewSource HtmlVideo
        {
            get
            {
                if (IsVideo)
                {
                    return new HtmlWebViewSource
                    {
                        Html = "<html><body><iframe style='position:absolute;top:0;left:0;width:100%;height:100%' src='" + RutaRecurso + "' frameborder='0' allowfullscreen></iframe></body></html>"

                    };
                }
                else
                {
                    return new HtmlWebViewSource();
                }
            }
        }
        /// <summary>
        /// Rejection is tested before approval. When the grade id matches neither enum value, the
        /// text is empty.
        /// </summary>
        public string Estado
        {
            get
            {
                if (VisibleRechazado)
                {
                    return "Rechazado";
                }
                else if (VsibleAprobado)
                {
                    return "Aprobado";
                }
                else
                {
                    return "";
                }
            }
        }
        public string UrlImagenMiniatura { get; set; }
        public string IdMedio { get; set; }
        public string CuentaActividadEstado { get; set; }
        public int IDImagen { get; set; }
        public int IdConcepto { get; set; }
        public int IdCodigo1 { get; set; }
        public int IdCodigo2 { get; set; }
        public int Secuencial { get; set; }
        public string Descripcion { get; set; }
        /// <summary>
        /// IsVideo and IsImage can't both be true. Any IDTipoMedio other than 1 or 2 makes both
        /// false, which also makes both informative flags below false.
        /// </summary>
        public bool IsVideo => IDTipoMedio == 2;
        public bool IsImage => IDTipoMedio == 1;
        public bool IsInformativeVideo => IDTipoRecurso == 1 && IsVideo;
        public bool IsInformativeImage => IDTipoRecurso == 1 && IsImage;
        public bool VsibleAprobado => IdEstadoCalificacion == (int)StateCalificacion.Aprobado;
        public bool VisibleRechazado => IdEstadoCalificacion == (int)StateCalificacion.Rechazado;
        public int IdEstadoCalificacion { get; set; }
        public DateTime FechaCalificacion { get; set; }
        public string EstadoCalificacion { get; set; }
        public string URLImagen { get; set; }
        public string JsonData { get; set; }
        /// <summary>
        /// JsonData is parsed again on every read, and nothing is cached. Null or empty JSON gives
        /// null, and the members that read DataImg.Results then treat it as no results.
        /// </summary>
        public DataImagen DataImg => string.IsNullOrEmpty(JsonData) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<DataImagen>(JsonData);

        public List<ActivityResource> ImgRelated { get; set; }
        /// <summary>
        /// Each read can deserialize JsonData up to three times. The result is 25 per entry plus
        /// 25: three results give 3 * 25 + 25 = 100. Null or empty results give 0.
        /// </summary>
        public int HeigthListDataImg => DataImg?.Results != null && DataImg.Results.Count > 0 ? DataImg.Results.Count * 25 + 25 : 0;
        /// <summary>
        /// Uses the same test as the height above: true only when Results exists and has at least
        /// one entry.
        /// </summary>
        public bool VisibleListDataImg
        {
            get
            {
                if (DataImg?.Results == null) return false;
                if (DataImg.Results.Count <= 0) return false;
                return true;
            }
        }
    }

    public class DataImagen
    {
        public string Type { get; set; }
        public List<ImagenContiene> Results { get; set; }
    }

    public class ImagenContiene
    {
        public string Label { get; set; }
        public string Accuracy { get; set; }
    }

    public class MissionResource
    {
        public int IdRecurso { get; set; }
        public int IdMision { get; set; }
        public int IdActividad { get; set; }
        public int IdTipoRecurso { get; set; }
        public int IdTipoMedio { get; set; }
        public string RutaRecurso { get; set; }
        public HtmlWebViewSource HtmlVideo { get; set; }
        public int IdEstado { get; set; }
    }	
}
