/*
 * Property bag of filters for an award catalog query. It holds catalog type and scope, category,
 * starting record, a points range, name text, ordering and language, plus person, account, catalog
 * and cluster IDs and two permission flags.
 */
namespace NorleTro.Models.Custom
{
    public class GetCatalogoPremios
    {
        



            public int IDTipoCatalogo { get; set; }
            public bool SeleccionarTodos { get; set; }


            public int IDCategoria { get; set; }
            public int RegInicial { get; set; }
            /// <summary>
            /// PuntosDesde and PuntosHasta are independent ints, and nothing here checks that the
            /// lower bound is below the upper.
            /// </summary>
            public int PuntosDesde { get; set; }
            public int PuntosHasta { get; set; }
            public string Nombre { get; set; }
            public int IDOrdenamientoNuevo { get; set; }
            public int IDIdioma { get; set; }


            public int IDPersona { get; set; }
            public int IDCuenta { get; set; }
            public int IDCatalogo { get; set; }
            public int IDPersonaUsuario { get; set; }
            public bool PermitePtosVariables { get; set; }
            public bool PermiteAlianzas { get; set; }
            public int idCluster { get; set; }


        
    }
}
