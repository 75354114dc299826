namespace NorleTro.Models
{
    /// <summary>
    /// An agency (station) of a city in the register picker; IDAgencia is sent with the
    /// registration.
    /// </summary>
    public class Agencia
    {
        public int IDAgencia { get; set; }
        public string Nombre { get; set; }
    }
}
