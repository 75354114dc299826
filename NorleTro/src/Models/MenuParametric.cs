/*
 * Models a nested menu tree. A top-level MenuParametric holds one SubMenuSeccion2, which holds a
 * list of SubMenus. Each SubMenus can hold a list of further SubMenuSeccion2 sections, so the tree
 * can go as deep as the data does, and code walking it must handle null lists at every level.
 */
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class MenuParametric
    {
        public int IDPagina { get; set; }
        public int IDMenu { get; set; }
        public bool PermiteAcceso { get; set; }
        public string MenuTexto { get; set; }
        public SubMenuSeccion2 SubMenuSeccion { get; set; }
    }
    public class SubMenuSeccion2
    {
        public List<SubMenus> SubMenus { get; set; }
    }
    public class SubMenus
    {
        public int IDPagina { get; set; }
        public int IDMenu { get; set; }
        /// <summary>
        /// PermiteAcceso is stored on each node separately, so access at one level says nothing
        /// about its children.
        /// </summary>
        public bool PermiteAcceso { get; set; }
        public string MenuTexto { get; set; }
        public string Message { get; set; }
        public string URLRedirection { get; set; }
        public string SubTitle { get; set; }
        public string Icon { get; set; }
        public string ObjectType { get; set; }
        /// <summary>
        /// This is a list of sections, while the top level has a single section.
        /// </summary>
        public List<SubMenuSeccion2> SubMenuSeccion3 { get; set; }
    }
}
