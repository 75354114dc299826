/*
 * Holds one static, settable string property that any code in the app can read or write.
 */
namespace NorleTro
{
    public static class Global
    {
        public static string linkprueba { get; set; }
    }
}
