/*
 * Holds one named parameter and its value as strings, keyed by a person-company id, a concept id
 * and a code.
 */
using System;

namespace NorleTro.Models
{
    public class ParametersConcepts
    {
        public Int64 IDPersonaEmpresa { get; set; }
        public int IDConcepto { get; set; }
        public int IDCodigo { get; set; }
        public string Parametro { get; set; }
        public string ValorParametro { get; set; }
        public int ID { get; set; }
    }
}
