/*
 * Wraps the navigation menu list, which stays null until it is assigned.
 */
using System.Collections.Generic;

namespace NorleTro.Models.Custom
{
    public class ListMenuAcceso
    {
        public List<MenusAcceso> MenuNavegacion { get; set; }

       
    }
}
