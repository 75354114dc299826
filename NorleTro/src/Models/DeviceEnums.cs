namespace NorleTro.Models
{
    /// <summary>
    /// Device origin codes sent as IDTipoEquipoOrigen and the like: 7 for iOS, 4 for Android, the
    /// values Constants.EquipoOrigen uses. The callers spell the members differently.
    /// </summary>
    public enum PlatformType
    {
        Ios = 7,
        Android = 4
    }

    public enum OSTypes
    {
        IOs = 7,
        Android = 4
    }

    public enum eTipoEquipoOrigen
    {
        iOS = 7,
        Android = 4
    }

    public enum Devices
    {
        iOS = 7,
        Android = 4
    }
}
