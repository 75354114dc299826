namespace NorleTro.Models.Rest
{
    /// <summary>
    /// Empty type with internal visibility; it has no members, so it holds no response data.
    /// </summary>
    class ACPTerminosCondicionesReturn
    {
    }
}
