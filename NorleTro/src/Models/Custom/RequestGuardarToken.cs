/*
 * Token registration request with program, person, origin device type, the token string, SO, a
 * unique code and free-form notes.
 */
namespace NorleTro.Models.Custom
{
    public class RequestGuardarToken
    {
        
        public int IDPrograma { get; set; }
            public int IDPersona { get; set; }
            public int IDTipoEquipoOrigen { get; set; }
            public string TokenRegistro { get; set; }
            public string SO { get; set; }
            public string CodigoUnico { get; set; }
        public string Observaciones { get; set; }

       
       
    }
}
