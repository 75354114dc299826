/// <summary>
/// Lists the string keys that name redirect target screens. It is declared in the global namespace,
/// so it is usable without a using directive.
/// </summary>
public static class PantallasRedirect
{
    public const string Misiones = "misiones";
    public const string Noticias = "noticias";
    public const string Widgets = "widgets";
    public const string CatalogoCategoria = "catalogo";
    public const string Facturas = "facturas";
    public const string Pedidos = "pedidos";
}
