namespace NorleTro.Helpers
{
    /// <summary>
    /// Identifies which screen opened the QR page; Prodcuto keeps the callers' spelling.
    /// </summary>
    public enum InvokerQrCode
    {
        Prodcuto, Beneficio
    }
}
