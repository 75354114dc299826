namespace NorleTro.Services
{
    /// <summary>
    /// Device service that starts the marketing library for the signed-in contact.
    /// </summary>
    public interface IGasCallSalesmanago
    {
        void Track_InitLibrary(string email, string phone);
    }
}
