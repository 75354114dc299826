namespace NorleTro.Models.Custom
{
    /// <summary>
    /// Query for the catalogues of a program.
    /// </summary>
    public class GetCatalogoPrograma
    {
        

            public int IDTipoCatalogo { get; set; }
            /// <summary>
            /// indica si se deben mostrar todos los catálogos o solo los catálogos asociados al tipo de equipo origen y los dispovitivos moviles
            /// </summary>
            public bool SeleccionarTodos { get; set; }
            public int IDCuenta { get; set; }
            public int IDEstadoCatalogo { get; set; }

        
       
    }
}
