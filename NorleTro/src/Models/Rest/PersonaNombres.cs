/*
 * Response envelope whose Data lists people. Each item pairs an IDPersona with a full name.
 */
using System.Collections.Generic;

namespace NorleTro.Models.Rest
{
    public class PersonaNombres
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public List<DataPersonaNombres> Data { get; set; }
    }
    public class DataPersonaNombres
    {
        public int IDPersona { get; set; }
        public string NombreCompleto { get; set; }
    }
}
