/*
 * Holds one menu entry: image URL, label, target page path and a numeric score.
 */
namespace NorleTro.Models
{
    public class MenuItem
    {
        public string ImageUrl { get; set; }
        public string Name { get; set; }
        public string PathPage { get; set; }
        public int Score { get; set; }
    }
}
