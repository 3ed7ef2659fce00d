// Stand-in for Android.Media.MediaPlayer (Mono.Android): plays nothing, but a local WAV file has its real duration and the position runs with wall time.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        private readonly object _gate = new object();
        private readonly Stopwatch _clock = new Stopwatch();
        private string _path;
        private bool _prepared;
        private bool _playing;
        private int _duration;
        private int _base;
        private Timer _end;

        public event EventHandler Completion;

        public bool IsPlaying { get { lock (_gate) return _playing; } }
        public int Duration { get { lock (_gate) return _prepared ? _duration : 0; } }
        public int CurrentPosition { get { lock (_gate) return Position; } }

        private int Position => Math.Min(_duration, _base + (_playing ? (int)_clock.ElapsedMilliseconds : 0));

        public void SetDataSource(Context context, Net.Uri uri)
        {
            lock (_gate) { _path = uri.Path; _prepared = false; }
        }

        public void Prepare()
        {
            var duration = WavDuration(_path);
            lock (_gate) { _duration = duration; _base = 0; _prepared = true; }
        }

        public void Start()
        {
            lock (_gate)
            {
                if (!_prepared) throw new Java.Lang.IllegalStateException("MediaPlayer: start called in state idle");
                if (_playing) return;
                if (_base >= _duration) _base = 0;
                _playing = true;
                Schedule();
            }
        }

        public void Pause()
        {
            lock (_gate)
            {
                if (!_playing) return;
                _base = Position;
                _playing = false;
                _end?.Dispose();
            }
        }

        public void Stop()
        {
            Pause();
            lock (_gate) { _base = 0; _prepared = false; }
        }

        public void Release()
        {
            Pause();
            lock (_gate) { _path = null; _prepared = false; }
        }

        public void SeekTo(int msec)
        {
            lock (_gate)
            {
                _base = Math.Max(0, Math.Min(msec, _duration));
                if (_playing) Schedule();
            }
        }

        private void Schedule()
        {
            _end?.Dispose();
            _clock.Restart();
            var timer = default(Timer);
            timer = _end = new Timer(_ => UiThread.Post(() =>
            {
                lock (_gate)
                {
                    if (_end != timer || !_playing) return;
                    _base = _duration;
                    _playing = false;
                }
                Completion?.Invoke(this, EventArgs.Empty);
            }), null, _duration - _base, Timeout.Infinite);
        }

        /// <summary>Milliseconds of sound in a RIFF/WAVE file: the data chunk's size over the byte rate of its fmt chunk.</summary>
        private static int WavDuration(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF" || Encoding.ASCII.GetString(reader.ReadBytes(8), 4, 4) != "WAVE")
                    throw new IOException("Prepare failed: not a WAV file: " + path);
                var byteRate = 0;
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    var id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    var size = reader.ReadInt32();
                    if (id == "data" && byteRate > 0) return (int)(Math.Min(size, reader.BaseStream.Length - reader.BaseStream.Position) * 1000L / byteRate);
                    var next = reader.BaseStream.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        reader.ReadBytes(8);
                        byteRate = reader.ReadInt32();
                    }
                    reader.BaseStream.Position = next;
                }
                throw new IOException("Prepare failed: no sound data in " + path);
            }
        }
    }
}
