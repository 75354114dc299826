// Stand-in for Plugin.AudioRecorder's AudioPlayer: plays nothing; the end of playback is raised on
// the main thread once the caller's current work there is done.
using System;
using Xamarin.Forms;

namespace Plugin.AudioRecorder
{
    public class AudioPlayer
    {
        public event EventHandler FinishedPlaying;

        public void Play(string audioFilePath)
        {
            Device.BeginInvokeOnMainThread(() => FinishedPlaying?.Invoke(this, EventArgs.Empty));
        }
    }
}
