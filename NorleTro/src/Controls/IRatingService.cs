/*
 * Contract for showing a prompt that asks the user for a rating.
 */
namespace NorleTro.Controls
{
    public interface IRatingService
    {
        void ShowRatingPrompt();
    }
}
