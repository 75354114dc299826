namespace NorleTro.Models.Rest
{
    /// <summary>
    /// Answer to accepting the terms; CambioExitoso tells whether the acceptance was recorded.
    /// </summary>
    public class ACPTerminosCondicionesReturn
    {
        public bool CambioExitoso { get; set; }
    }
}
