/*
 * Holds one wizard step: an image name, a title and body text.
 */
using Xamarin.Forms;

namespace NorleTro.Models
{
	public class objWizard
	{
		public string NameIMG { get; set; }
		public string Titulo { get; set; }		
		public string Texto { get; set; }
	}
}
