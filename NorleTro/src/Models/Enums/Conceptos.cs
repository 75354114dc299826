namespace NorleTro.Models.Enums
{
    /// <summary>
    /// Concept BillsDetailPage submits under: 52 receipts (form 275), 54 digital codes (form 358,
    /// checked with VerificarCodigoExterno).
    /// </summary>
    public enum Conceptos
    {
        OCR = 52,
        VerMis = 54
    }
}
