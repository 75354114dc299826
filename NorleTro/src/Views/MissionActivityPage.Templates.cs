using Xamarin.Forms;

namespace NorleTro.Views
{
    /// <summary>
    /// The media lists of the code-built page (MissionActivityPage.Layout) and the item templates they
    /// show, made by the builders of the other pieces.
    /// </summary>
    public partial class MissionActivityPage
    {
        private ListView LstAudios;

        /// <summary>
        /// A picture card with its review state (MissionActivityPage.PictureCard).
        /// </summary>
        private object LoadImageTemplate() => CrearPlantillaMision().CreateContent();

        /// <summary>
        /// A row with the microphone badge and the description (MissionActivityPage.AudioRow).
        /// </summary>
        private object LoadAudioTemplate() => CreateActivityItemTemplate().CreateContent();

        /// <summary>
        /// A video card (MissionActivityPage.VideoCard).
        /// </summary>
        private object LoadVideoTemplate() => CreateMediaItem();
    }
}
