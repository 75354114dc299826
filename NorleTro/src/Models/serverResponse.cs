/*
 * Banner reply holding its image list and errors, plus TipoDireccion, a row of code, description
 * and subcode.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace NorleTro.Models
{
    public class LstImagene
    {
        public string Imagen { get; set; }
        public string ImagenURL { get; set; }
        public int Id { get; set; }
    }

    public class DataRestGetBanner
    {
        public List<LstImagene> lstImagenes { get; set; }
        public List<LstErrore> lstErrores { get; set; }
    }


    public class TipoDireccion
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public string SubCodigo { get; set; }
    }
}
