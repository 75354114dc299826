/*
 * Records a short audio clip and plays it back through Plugin.AudioRecorder. The recorder stops on
 * its own after 30 seconds, or after 2 seconds of silence when TimeoutSwitch is on. RecordAudio
 * toggles between starting and stopping a recording. The button-state properties disable controls
 * while recording or playing, and the player's FinishedPlaying event re-enables them.
 */
using System;
using Plugin.AudioRecorder;
using Prism.Mvvm;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    public class SaveAudioViewModel : BindableBase
    {
        AudioRecorderService recorder;
        AudioPlayer player;

        //Button states
        bool _RecordButtonEnabled;
        
        string _RecordButtonText;
      
        bool _PlayButtonEnable;

        bool _TimeoutSwitch;

        public SaveAudioViewModel()
        {

           
            // Any recording is capped at 30 seconds. The 2-second silence timeout applies only
            // when StopRecordingOnSilence is true, which RecordAudio copies from TimeoutSwitch
            // before each start.
            recorder = new AudioRecorderService
            {
                //Default Settings will record a 16bit PCM wav, 16kHz sample rate, single audio chunnel and save to local application data
                StopRecordingAfterTimeout = true,
                TotalAudioTimeout = TimeSpan.FromSeconds(30),
                AudioSilenceTimeout = TimeSpan.FromSeconds(2)
            };

            player = new AudioPlayer();
            player.FinishedPlaying += Player_FinishedPlaying;
        }
        /// <summary>
        /// StartRecording is awaited twice. The first await yields a task once recording has begun,
        /// at which point the button becomes "Stop Recording" and is enabled. The second await
        /// lasts until the recording ends by a stop, silence or the 30-second limit. Calling this
        /// method again while recording takes the else branch, and the first call then resets the
        /// button to "Record".
        /// </summary>
        async Task RecordAudio()
        {
            try
            {
                if (!recorder.IsRecording)
                {
                    //Record audio file
                    //We have a record for a specific time  
                    //We have also record until the user stops
                   
                   
                        recorder.StopRecordingOnSilence = TimeoutSwitch;
                        //start recording audio
                        RecordButtonEnabled = false;
                        PlayButtonEnable = false;


                        // Both buttons are disabled before this await, so the user cannot start
                        // playback or a second recording while the recorder is starting up.
                        var audioRecordTask = await recorder.StartRecording();

                        RecordButtonText = "Stop Recording";
                        RecordButtonEnabled = true;

                        await audioRecordTask;
       
                    RecordButtonText = "Record";
                        PlayButtonEnable = true;
                   
                }
                else
                {
                    //stop the recording
                    RecordButtonEnabled = false;
                    await recorder.StopRecording(true);
                    RecordButtonEnabled = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        void Play_Clicked(object sender, EventArgs e)
        {
            PlayAudio();
        }

        #region Getter&Setter

        public bool RecordButtonEnabled
        {
            get => _RecordButtonEnabled;
            set => SetProperty(ref _RecordButtonEnabled, value);
        }

        public string RecordButtonText
        {
            get => _RecordButtonText;
            set => SetProperty(ref _RecordButtonText, value);
        }

        public bool PlayButtonEnable
        {
            get => _PlayButtonEnable;
            set => SetProperty(ref _PlayButtonEnable, value);
        }

        public bool TimeoutSwitch
        {
            get => _TimeoutSwitch;
            set => SetProperty(ref _TimeoutSwitch, value);
        }

        #endregion

        #region utils

        /// <summary>
        /// Plays only when the recorder reports a file path. Both buttons stay disabled until
        /// Player_FinishedPlaying re-enables them, which prevents recording over a file that is
        /// still playing.
        /// </summary>
        void PlayAudio()
        {
            try
            {
                var filePath = recorder.GetAudioFilePath();

                if (filePath != null)
                {
                    PlayButtonEnable = false;
                    RecordButtonEnabled = false;

                    player.Play(filePath);

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Restores both buttons after playback ends, reversing the disabling done in PlayAudio.
        /// </summary>
        void Player_FinishedPlaying(object sender, EventArgs e)
        {
            PlayButtonEnable = true;
            RecordButtonEnabled = true;
        }
        #endregion
    }
}
