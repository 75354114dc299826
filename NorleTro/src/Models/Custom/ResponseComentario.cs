/*
 * Result of registering a ticket: its ID, separate success flags for registration and email
 * sending, a closing message, and error details as both a single Error and a list.
 */
using System.Collections.Generic;
using NorleTro.Models.Rest;

namespace NorleTro.Models.Custom
{
    public class ResponseComentario
    {
       
            public int IDTicket { get; set; }
            public bool RegistroExitoso { get; set; }
            public bool EnvioCorreoExitoso { get; set; }
            public string MensajeFinal { get; set; }
            //+ Informacion adicional, cuando ocurre un error
           
            public Error Error { get; set; }

           public List<LstErrore> lstErrores { get; set; }
       

        

     
    }
}
