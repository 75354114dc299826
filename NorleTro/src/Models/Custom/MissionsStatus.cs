/*
 * Count of missions in one state with a display color. Estado starts empty, not null.
 */
using Xamarin.Forms;

namespace NorleTro.Models.Custom
{
   public class MissionsStatus
    {
        public MissionsStatus()
        {
        }

        public string Estado { get; set; } = "";
        public int Cantidad{ get; set; }
        public Color ColorSelect { get; set; }
    }
}
