// Stand-in for MagicGradients' gradient sources: a CSS gradient is kept as its stylesheet text;
// nothing is drawn here.
namespace MagicGradients
{
    public interface IGradientSource
    {
    }

    public class CssGradientSource : IGradientSource
    {
        public string Stylesheet { get; set; }
    }
}
