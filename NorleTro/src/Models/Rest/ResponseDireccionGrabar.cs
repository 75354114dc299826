/*
 * Response type with no members; nothing in the response is read into it.
 */
namespace NorleTro.Models.Rest
{
    public class ResponseDireccionGrabar
    {
    }
}
