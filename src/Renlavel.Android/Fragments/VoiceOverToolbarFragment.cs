/*
 * Plays a voice-over audio file that arrives as a Task<Uri>, with a play/pause button, a rewind
 * button and a seek bar. OnActivityCreated disables the controls and creates the MediaPlayer; once
 * the task completes with a non-null Uri, FinishedDownloadingVoiceOver runs on the UI thread,
 * prepares the player, may start playback from a preference and enables the controls. While
 * playing, a 50 ms timer posts seek bar updates to the UI thread on a 0 to 1000 scale, and user
 * drags are mapped back to a position. OnStop stops playback and OnDestroy releases the player.
 */
using Android.Media;
using Android.OS;
using Android.Support.V4.Content;
using Android.Widget;
using Fluid.Android;
using Fluid.Common;
using System;
using System.Threading.Tasks;
using Timer = System.Timers.Timer;

namespace Renlavel.Android.Fragments
{
    public class VoiceOverToolbarFragment : FragmentBase
    {
        /// <summary>
        /// Must be assigned before OnActivityCreated; if it is null the controls stay disabled,
        /// since only FinishedDownloadingVoiceOver enables them.
        /// </summary>
        public Task<Uri> VoiceOver { get; set; }

        /// <summary>
        /// Each control is looked up from View on first use and cached, so these properties are
        /// only usable once the view exists.
        /// </summary>
        public ImageButton PlayButton => _playButton ?? (_playButton = View.FindViewById<ImageButton>(Resource.Id.buttonPlay));
        public SeekBar SeekBar => _seekBar ?? (_seekBar = View.FindViewById<SeekBar>(Resource.Id.playbackSeekBar));
        public ImageButton RewindButton => _rewindButton ?? (_rewindButton = View.FindViewById<ImageButton>(Resource.Id.buttonRewind));

        /// <summary>
        /// Seek bar resolution: progress runs from 0 to 1000 whatever the track length, and
        /// AddEventHandlers sets it as SeekBar.Max.
        /// </summary>
        private const int SeekBarSteps = 1000;

        private MediaPlayer _mediaPlayer;

        private WeakReference<Task<Uri>> VoiceOverRef;

        private ImageButton _playButton;
        private SeekBar _seekBar;
        private ImageButton _rewindButton;

        /// <summary>
        /// A System.Timers timer raises Elapsed on a thread-pool thread, which is why UpdateSeekBar
        /// marshals its UI work through RunOnUiThread.
        /// </summary>
        private readonly Timer _timer = new Timer(50);

        public VoiceOverToolbarFragment() : base(Resource.Layout.fragment_voice_over_toolbar)
        {
        }

        public override void OnActivityCreated(Bundle bundle)
        {
            base.OnActivityCreated(bundle);

            //If the operation will take too long (e.g., loading a lot of data from an URL), do the work in an asynchronous task on a separate thread.
            //
            //Final results that go to the UI thread must be executed in the main thread

            DisablePlaybackButtons();

            _mediaPlayer = new MediaPlayer();

            if (VoiceOver == null)
                return;

            VoiceOverRef = new WeakReference<Task<Uri>>(VoiceOver);
            VoiceOverRef.TryGetTarget(out Task<Uri> voiceOverTask);

            // The continuation runs off the UI thread; a faulted or cancelled task leaves the
            // controls disabled.
            voiceOverTask?.ContinueWith(task =>
            {
                Activity.RunOnUiThread(() =>
                {
                    // Result is read only after a successful completion, so reading it here does
                    // not throw.
                    if (task.Status == TaskStatus.RanToCompletion && task.Result != null)
                        FinishedDownloadingVoiceOver(task.Result);
                });
            });
        }

        public override void OnStop()
        {
            base.OnStop();

            Stop();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            //release resources and removed reference to view
            _mediaPlayer.Release();
            // UpdateSeekBar's queued UI callback checks for null because it can still run after
            // this point.
            _mediaPlayer = null;
            PlayButton.SetImageBitmap(null);
            RewindButton.SetImageBitmap(null);
        }

        //https://developer.android.com/guide/topics/media/mediaplayer.html
        //https://developer.xamarin.com/guides/android/platform_features/media_services/

        public void PlayPause()
        {
            // Play and Pause each re-check IsPlaying, so calling either in the state it would
            // produce changes nothing.
            if (_mediaPlayer.IsPlaying)
                Pause();
            else
                Play();
        }

        public void Play()
        {
            if (!_mediaPlayer.IsPlaying)
            {
                // The button shows the next available action: pause while playing, play otherwise.
                PlayButton.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Drawable.ic_action_pause));
                StartUpdateTimer();

                _mediaPlayer.Start();
            }
        }

        public void Pause()
        {
            if (_mediaPlayer.IsPlaying)
            {
                PlayButton.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Drawable.ic_action_play));
                StopUpdateTimer();

                _mediaPlayer.Pause();
            }
        }

        public void Stop()
        {
            if (_mediaPlayer.IsPlaying)
            {
                PlayButton.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Drawable.ic_action_play));
                StopUpdateTimer();
                // After Stop and Prepare the player is back in the prepared state, so a later Play
                // starts from the beginning.
                _mediaPlayer?.Stop();
                // A stopped player must be prepared again before Start, so play works on return.
                _mediaPlayer?.Prepare();
            }
        }

        private void EnablePlaybackButtons()
        {
            PlayButton.Enabled = true;
            PlayButton.Alpha = 1F;
            RewindButton.Enabled = true;
            RewindButton.Alpha = 1F;
            SeekBar.Enabled = true;
            SeekBar.Alpha = 1F;
        }

        private void DisablePlaybackButtons()
        {
            PlayButton.Enabled = false;
            PlayButton.Alpha = 0.4F;
            RewindButton.Enabled = false;
            RewindButton.Alpha = 0.4F;
            SeekBar.Enabled = false;
            SeekBar.Alpha = 0.4F;
        }

        private void StartUpdateTimer()
        {
            // The handler is added on every start and removed on every stop, so starts and stops
            // must stay paired or UpdateSeekBar runs once per extra subscription.
            _timer.Elapsed += TimerOnElapsed;
            _timer.Start();
        }

        private void StopUpdateTimer()
        {
            _timer.Stop();
            _timer.Elapsed -= TimerOnElapsed;
        }

        private void Rewind(int milliseconds)
        {
            // Example: at 4,000 ms a 10,000 ms rewind gives -6,000, which is clamped to 0; the
            // upper bound is the track duration.
            int seekTo = (_mediaPlayer.CurrentPosition - milliseconds).ClampInclusively(0, _mediaPlayer.Duration);
            _mediaPlayer.SeekTo(seekTo);
        }

        private void UpdateSeekBar()
        {
            if (_mediaPlayer.IsPlaying)
            {
                Activity?.RunOnUiThread(() =>
                {
                    if (_mediaPlayer != null && _mediaPlayer.Duration != 0)
                        SeekBar.Progress = (int)((double)_mediaPlayer.CurrentPosition / _mediaPlayer.Duration * SeekBarSteps);
                });
            }
        }

        //================================================================================
        //Event Handlers
        //================================================================================

        #region EventHandlers

        protected override void AddEventHandlers()
        {
            PlayButton.Click += PlayButtonOnClick;
            RewindButton.Click += RewindButtonOnClick;

            // The scale is set before the handler is attached so position mapping and
            // SeekBarOnProgressChanged use the same range.
            SeekBar.Max = SeekBarSteps;
            SeekBar.ProgressChanged += SeekBarOnProgressChanged;

            _mediaPlayer.Completion += _mediaPlayer_Completion;
        }

        protected override void RemoveEventHandlers()
        {
            PlayButton.Click -= PlayButtonOnClick;
            RewindButton.Click -= RewindButtonOnClick;
            SeekBar.ProgressChanged -= SeekBarOnProgressChanged;

            _mediaPlayer.Completion -= _mediaPlayer_Completion;
        }

        private void FinishedDownloadingVoiceOver(Uri voiceOverFileUri)
        {
            //the view is destroyed. This is an async operation.
            if (Activity == null)
                return;

            try
            {
                // Prepare is synchronous and runs on the UI thread here, since this method is
                // called from RunOnUiThread.
                _mediaPlayer.SetDataSource(global::Android.App.Application.Context, voiceOverFileUri.ToAndroidUri());
                _mediaPlayer.Prepare();

                // The player has just been prepared and is not playing, so PlayPause starts
                // playback.
                if (Preferences.GetBool("pref_autoPlayVoiceOver"))
                    PlayPause();

                EnablePlaybackButtons();
            }
            catch (Exception)
            {
                // A failure while setting the source or preparing leaves every control disabled.
                DisablePlaybackButtons();
            }
        }

        private void PlayButtonOnClick(object sender, EventArgs eventArgs)
        {
            PlayPause();
        }

        private void RewindButtonOnClick(object sender, EventArgs eventArgs)
        {
            // Ten seconds back per press.
            const int rewindTime = 10000;
            Rewind(rewindTime);
        }

        private void SeekBarOnProgressChanged(object sender, SeekBar.ProgressChangedEventArgs args)
        {
            // Progress set by UpdateSeekBar also raises this event with FromUser false, so only
            // drags by the user cause a seek.
            if (args.FromUser)
            {
                // Example: progress 500 on a 120,000 ms track seeks to 120,000 × 500 / 1000 =
                // 60,000 ms.
                var seekTo = (int)((double)_mediaPlayer.Duration * args.Progress / SeekBarSteps);
                _mediaPlayer.SeekTo(seekTo);
            }
        }

        private void TimerOnElapsed(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            UpdateSeekBar();
        }

        private void _mediaPlayer_Completion(object sender, EventArgs e)
        {
            // At the natural end of the track the player is no longer playing, so the icon returns
            // to play and the next PlayPause calls Play.
            PlayButton.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Drawable.ic_action_play));
            StopUpdateTimer();
        }

        #endregion
    }
}
