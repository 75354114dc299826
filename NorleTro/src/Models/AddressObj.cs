namespace NorleTro.Models
{
    /// <summary>
    /// An account's address: the address part of ContactObj, which carries every field it needs.
    /// </summary>
    public class AddressObj : ContactObj
    {
    }
}
