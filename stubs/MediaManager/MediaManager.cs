// Stand-in for MediaManager (Plugin.MediaManager): plays nothing but keeps the player's state.
// Play and Stop set it, and StateChanged is raised on the main thread once the caller's current
// work there is done (a real player reports its state after the call returns).
using System;
using System.Threading.Tasks;
using MediaManager.Playback;
using MediaManager.Player;
using Xamarin.Forms;

namespace MediaManager.Player
{
    public enum MediaPlayerState
    {
        Stopped,
        Loading,
        Playing
    }
}

namespace MediaManager.Playback
{
    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(MediaPlayerState state)
        {
            State = state;
        }

        public MediaPlayerState State { get; }
    }
}

namespace MediaManager
{
    public static class CrossMediaManager
    {
        public static MediaManagerImplementation Current { get; } = new MediaManagerImplementation();
    }

    public class MediaManagerImplementation
    {
        private MediaPlayerState state = MediaPlayerState.Stopped;

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public void Init()
        {
        }

        public bool IsPlaying()
        {
            return state == MediaPlayerState.Playing;
        }

        public Task Play(string uri)
        {
            SetState(MediaPlayerState.Playing);
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            SetState(MediaPlayerState.Stopped);
            return Task.CompletedTask;
        }

        private void SetState(MediaPlayerState value)
        {
            state = value;
            Device.BeginInvokeOnMainThread(() => StateChanged?.Invoke(this, new StateChangedEventArgs(value)));
        }
    }
}
