// Stand-in for Plugin.AudioRecorder's AudioRecorderService: a recording runs until StopRecording
// or the total timeout, and then holds a fresh copy, in the temp folder, of the file named by the
// setting NORLETRO_AUDIO; without it nothing was recorded (FilePath null). Silence is not
// detected: the microphone hears only that file.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.AudioRecorder
{
    public class AudioRecorderService
    {
        private readonly object gate = new object();
        private TaskCompletionSource<string> recording;

        public bool StopRecordingAfterTimeout { get; set; }

        public TimeSpan TotalAudioTimeout { get; set; }

        /// <summary>
        /// Neither this nor AudioSilenceTimeout is read here; in the library, when this is true, a
        /// recording stops once the silence timeout passes without sound.
        /// </summary>
        public bool StopRecordingOnSilence { get; set; }

        public TimeSpan AudioSilenceTimeout { get; set; }

        public bool IsRecording => recording != null;

        public string FilePath { get; private set; }

        public Task<Task<string>> StartRecording()
        {
            var current = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (gate)
            {
                recording = current;
            }
            if (StopRecordingAfterTimeout)
            {
                Task.Delay(TotalAudioTimeout).ContinueWith(_ => Finish(current));
            }
            return Task.FromResult(current.Task);
        }

        public Task StopRecording(bool continueProcessing = true)
        {
            Finish(recording);
            return Task.CompletedTask;
        }

        public string GetAudioFilePath()
        {
            return FilePath;
        }

        public Stream GetAudioFileStream()
        {
            return FilePath == null ? null : File.OpenRead(FilePath);
        }

        private void Finish(TaskCompletionSource<string> current)
        {
            lock (gate)
            {
                if (current == null || current != recording)
                {
                    return;
                }
                recording = null;
            }
            try
            {
                var source = Environment.GetEnvironmentVariable("NORLETRO_AUDIO");
                string path = null;
                if (!string.IsNullOrEmpty(source))
                {
                    var folder = Path.Combine(Path.GetTempPath(), "NorleTro");
                    path = Path.Combine(folder, Guid.NewGuid().ToString("N") + Path.GetExtension(source));
                    Directory.CreateDirectory(folder);
                    File.Copy(source, path);
                }
                FilePath = path;
                current.SetResult(path);
            }
            catch (Exception e)
            {
                current.SetException(e);
            }
        }
    }
}
