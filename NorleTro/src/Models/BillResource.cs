namespace NorleTro.Models
{
    /// <summary>
    /// A bill image as the bill resources answer lists it: the shape of MediaResource.
    /// </summary>
    public class BillResource : MediaResource
    {
    }
}
