namespace NorleTro.Models
{
    /// <summary>
    /// How the member signs in or registers: with the program's own account or a social network.
    /// </summary>
    public enum RedesSociales
    {
        Programa, Facebook, Google
    }
}
