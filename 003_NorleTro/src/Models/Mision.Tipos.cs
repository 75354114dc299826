namespace NorleTro.Models
{
    public partial class Mision
    {
        /// <summary>
        /// Activity kinds as MissionActivity.ImageActivity switches on them; they stay equal to
        /// TipoMisionActividad.
        /// </summary>
        public const int TomarFoto = (int)TipoMisionActividad.TomarFoto;
        public const int ResponderEncuesta = (int)TipoMisionActividad.ResponderEncuesta;
        public const int TomaVideo = (int)TipoMisionActividad.TomaVideo;
    }
}
