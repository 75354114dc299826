/*
 * Wraps a response's error list as ErrorCyrivik entries. The list stays null unless it is
 * assigned.
 */
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class GenericServerResponse
    {
        public List<ErrorCyrivik> LstErrores { get; set; }
       
    }
}
