namespace NorleTro
{
    public partial class Constants
    {
        /// <summary>
        /// Rating state of an uploaded resource; 12 is approved, as StateCalificacion.Aprobado.
        /// </summary>
        public enum UserState
        {
            Aprovado = 12
        }
    }
}
