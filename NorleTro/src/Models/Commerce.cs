/*
 * Holds one merchant's loyalty data: account, program, category, points balance, images and a list
 * of prizes. Read-only properties take the first two entries of Premios for display. Each one
 * checks the list length, then whether the entry is null, and the date properties also check the
 * entry's FechaFinVigenciaVisible flag. When a check fails they return an empty string or false
 * instead of reading the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace NorleTro.Models
{
    public class Commerce
    {
        /// <summary>
        /// Every computed property below reads Premios.Count directly, so the list must be assigned
        /// before any of them is read. Entries after the second are never looked at.
        /// </summary>
        public List<ViewModels.BenefitsCommerce> Premios { get; set; }
        public int IDIdioma { get; set; }
        public int IDComercio { get; set; }
        public string NombrePrograma { get; set; }
        public int IDPrograma { get; set; }
        public int IDCuenta { get; set; }
        public string Descripcion { get; set; }
        public string Logo { get; set; }
        public string Fondo { get; set; }
        public double SaldoPuntos { get; set; }
        public double PremioPuntos { get; set; }
        public int IDAgencia { get; set; }
        public string NombreCategoria { get; set; }
        public int IDCategoria { get; set; }
        public string CodIcono { get; set; }

        public string LogoRutaAbsoluta { get; set; }
        public string FondoRutaAbsoluta { get; set; }

        /// <summary>
        /// A count below 1 or a null first entry gives an empty string instead of an exception, so
        /// a bound label shows blank text.
        /// </summary>
        public string Beneficio1
        {
            get
            {

                if (Premios.Count < 1) return "";
                if (Premios[0] == null) return "";

                return Premios[0].Nombre;
            }
        }

        /// <summary>
        /// True only when a first entry exists, is non-null and has FechaFinVigenciaVisible set.
        /// Beneficio1Fecha runs the same three checks in the same order.
        /// </summary>
        public bool Beneficio1FechaVisible
        {
            get
            {

                if (Premios.Count < 1) return false;
                if (Premios[0] == null) return false;
                if (!Premios[0].FechaFinVigenciaVisible) return false;

                return true;
            }
        }

        public string Beneficio1Fecha
        {
            get
            {

                if (Premios.Count < 1) return "";
                if (Premios[0] == null) return "";
                if (!Premios[0].FechaFinVigenciaVisible) return "";

                // Getting here means the visibility flag was true, and the code then expects
                // FechaFinVigencia to hold a value. It is formatted with the current culture's
                // short date pattern.
                return Premios[0].FechaFinVigencia.Value.ToShortDateString();
            }
        }

        /// <summary>
        /// Same checks as Beneficio1, moved to index 1. With only one entry in Premios this returns
        /// an empty string.
        /// </summary>
        public string Beneficio2
        {
            get
            {
                if (Premios.Count < 2) return "";
                if (Premios[1] == null) return "";

                return Premios[1].Nombre;
            }
        }

        public bool Beneficio2FechaVisible
        {
            get
            {

                if (Premios.Count < 2) return false;
                if (Premios[1] == null) return false;
                if (!Premios[1].FechaFinVigenciaVisible) return false;

                return true;
            }
        }

        public string Beneficio2Fecha
        {
            get
            {

                if (Premios.Count < 2) return "";
                if (Premios[1] == null) return "";
                if (!Premios[1].FechaFinVigenciaVisible) return "";

                return Premios[1].FechaFinVigencia.Value.ToShortDateString();
            }
        }
        
        /// <summary>
        /// These check only the count, unlike the name and date getters. For example, two entries
        /// where the second is null give VisibleBeneficio2 true while Beneficio2 is empty.
        /// </summary>
        public bool VisibleBeneficio1
        {
            get
            {

                if (Premios.Count < 1) return false;

                return true;
            }
        }

        public bool VisibleBeneficio2
        {
            get
            {
                if (Premios.Count < 2) return false;

                return true;
            }
        }
    }
}
