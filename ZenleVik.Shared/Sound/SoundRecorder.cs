namespace ZenleVik.Shared.Sound
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Media;
    using System.Threading;
    using System.Windows.Media;
    using System.Windows.Threading;
    using NAudio.Utils;
    using NAudio.Wave;

    /// <summary>
    /// Used to record a sound, save the contents and allow playback
    /// </summary>
    public class SoundRecorder : IDisposable
    {
        /// <summary>
        /// Holds the initial buffer on a microphone. To often starts with a bang and we want to remove that
        /// </summary>
        private int startingBuffer = 0;

        /// <summary>
        /// Holds an instance of the captureDevice (e.g. Microphone)
        /// </summary>
        private IWaveIn captureDevice;

        /// <summary>
        /// Holds an instance of a stream where the sound data is collected as we record it
        /// </summary>
        private MemoryStream recordedStream;

        /// <summary>
        /// Holds an instance of a WaveFile Writer to write the stream from the microphone to a wav form
        /// </summary>
        private WaveFileWriter writer;

        /// <summary>
        /// Holds the amount of data that we should capture
        /// </summary>
        private int maxCaptureBytes;

        /// <summary>
        /// Holds the calculated amount of data to hold each second
        /// </summary>
        private int averageBytesPerSecond;

        /// <summary>
        /// Holds an instance of any device that will be used for playback
        /// </summary>
        private IWavePlayer playbackDevice;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundRecorder" /> class.
        /// </summary>        
        public SoundRecorder()
        {
            // start off with a default value of 10 seconds
            this.CaptureSeconds = 10;            
        }
        
        /// <summary>
        /// This event get's invoked when the recording stops
        /// </summary>
        public event EventHandler CaptureStopped;

        /// <summary>
        /// Gets or sets a value indicating whether this Recorder is capturing
        /// </summary>
        public bool IsCapturing { get; set; }

        /// <summary>
        /// Gets or sets the duration of the recording in seconds
        /// </summary>
        public int CaptureSeconds { get; set; }

        /// <summary>
        /// Gets or sets the volume as a double level
        /// </summary>
        public double RecordVolume { get; set; }

        /// <summary>
        /// Whether this device can record
        /// </summary>
        /// <returns>true if this device can record</returns>
        public static bool CanRecord()
        {
            // True when at least one wave input device is present.
            return WaveIn.DeviceCount > 0;
        }

        /// <summary>
        /// Whether the sounf file on disk is valid
        /// </summary>
        /// <param name="filePath">the path to the sound file</param>
        /// <returns>true if valid</returns>
        public static bool IsValidSoundFile(string filePath)
        {
            bool valid = false;
            MediaPlayer player = new MediaPlayer();
            bool opened = false;            

            BackgroundWorker worker = new BackgroundWorker();

            player.BufferingEnded += (o, e) =>
                {
                    opened = true;
               };

            player.MediaOpened += (o, e) =>
                {
                    opened = true;
                };

            player.MediaFailed += (o, e) =>
                {
                    opened = true;
                };

            player.Open(new Uri(filePath, UriKind.RelativeOrAbsolute));

            worker.DoWork += (o, e) =>
                {
                    // This waits until one of the open, buffering or failed events has set the
                    // flag. The volatile read sees the flag set by the other thread.
                    while (!Volatile.Read(ref opened))
                    {
                    }
                };

            worker.RunWorkerAsync();    
            while (worker.IsBusy)
            {
                // The player's events and the worker's completion come through this thread's
                // dispatcher, so it is let run while this waits.
                Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
                Thread.Sleep(100);
            }
            
            // The duration is read before Close. A file that failed to open has no duration, so it
            // reports false.
            valid = player.NaturalDuration.HasTimeSpan;
            player.Close();

            return valid;
        }
        
        /// <summary>
        /// Start recording
        /// </summary>        
        /// <param name="sampleRate">the sample rate to use</param>
        /// <param name="channels">the number of channels 1 = mono, 2 = stereo</param>
        public void Capture(int sampleRate, int channels)
        {
            // The format is built before the busy check, so bad rate or channel values fail here
            // first.
            WaveFormat captureFormat = new WaveFormat(sampleRate, channels);

            if (this.IsCapturing)
            {
                throw new InvalidOperationException("Already Recording");
            }                           

            this.CreateCaptureStream(captureFormat);
            this.StartCapture(captureFormat);
        }

        /// <summary>
        /// Stops capturing information via the input device, closes the recording file
        /// </summary>
        public void CloseRecording()
        {
            // The flag is cleared first so that OnDataAvailable drops any buffers that arrive
            // late.
            this.IsCapturing = false;

            // stop recording
            if (this.captureDevice != null)
            {
                this.captureDevice.StopRecording();
            }

            // close file
            if (this.writer != null)
            {
                this.writer.Close();
                this.writer = null;
                // The stream is rewound so readers start at the beginning. The capture stream
                // stays open because the writer wraps it in IgnoreDisposeStream.
                this.recordedStream.Position = 0;

                // Raised only when a writer was open, so repeated calls raise CaptureStopped once.
                this.RaiseCaptureStopped();
            }
        }

        /// <summary>
        /// Stop and close the Recording file
        /// </summary>
        public void Stop()
        {
            this.CloseRecording();
        }

        /// <summary>
        /// Gets the recorded wave file after recording finishes and the stream has closed. Will be null until recording completes
        /// </summary>
        /// <returns>the wav file stream</returns>
        public Stream GetRecordedWaveFile()
        {
            if (this.recordedStream != null)
            {
                this.recordedStream.Position = 0;
            }

            return this.recordedStream;
        }

        /// <summary>
        /// Gets the recorded wave file after recording finishes and the stream has closed. Will be null until recording completes
        /// </summary>
        /// <returns>the raw recorded sound</returns>
        public byte[] GetRecordedData()
        {
            if (this.recordedStream == null)
            {
                return null;
            }

            return this.recordedStream.ToArray();
        }

        /// <summary>
        /// Plays the current recording
        /// </summary>
        public void PlayCurrentRecording()
        {
            // Disposing right after Play means the player is released as soon as playback has been
            // started.
            using (SoundPlayer player = new SoundPlayer(this.GetRecordedWaveFile()))
            {
                player.Play();
            }
        }

        /// <summary>
        /// Saves the current recording
        /// </summary>
        /// <param name="filePath">the filepath to save the wav file to</param>
        public void SaveCurrentRecording(string filePath)
        {
            // The file is written in the captured format, read from the recording's own header.
            using (WaveFileReader reader = new WaveFileReader(new IgnoreDisposeStream(this.GetRecordedWaveFile())))
            using (WaveFileWriter waveFileWriter = new WaveFileWriter(filePath, reader.WaveFormat))
            {
                // The first startingBuffer bytes of audio, 0.15 s of capture, are skipped to drop the
                // opening bang. The reader keeps the position on a whole frame and within the data.
                reader.Position = this.startingBuffer;
                reader.CopyTo(waveFileWriter, reader.WaveFormat.AverageBytesPerSecond);
                waveFileWriter.Flush();
                waveFileWriter.Close();
            }
        }

        /// <summary>
        /// Clean up resources
        /// </summary>
        public void Dispose()
        {
            if (this.captureDevice != null)
            {
                this.captureDevice.Dispose();
                this.captureDevice = null;
            }

            if (this.playbackDevice != null)
            {
                this.playbackDevice.Dispose();
                this.playbackDevice = null;
            }
        }

        /// <summary>
        /// Start Capturing sound
        /// </summary>        
        /// <param name="captureFormat">the capture format</param>
        private void StartCapture(WaveFormat captureFormat)
        {
            this.EnsureDeviceIsCreated();
            this.captureDevice.WaveFormat = captureFormat;
            this.captureDevice.StartRecording();
            this.IsCapturing = true;
        }

        /// <summary>
        /// Creates the stream, buffer and writer for collecting the input data and storing it
        /// </summary>        
        /// <param name="captureFormat">the format</param>
        private void CreateCaptureStream(WaveFormat captureFormat)
        {
            // we default to capturing 10 seconds
            int captureSeconds = this.CaptureSeconds == 0 ? 10 : this.CaptureSeconds;
            
            // calculations to reduce the start bang
            this.averageBytesPerSecond = captureFormat.AverageBytesPerSecond;
            // Worked example: 44100 Hz, 16-bit mono is 88200 bytes a second, so 13230 bytes are
            // skipped.
            this.startingBuffer = (int)(0.15 * this.averageBytesPerSecond);
            // For example, 10 seconds × 88200 gives 882000 bytes.
            int captureBytes = captureSeconds * captureFormat.AverageBytesPerSecond;

            // create the stream
            this.maxCaptureBytes = this.CaptureSeconds == 0 ? 0 : captureBytes;
            this.recordedStream = new MemoryStream(captureBytes + 50);
            // IgnoreDisposeStream lets the writer be closed while recordedStream stays readable.
            this.writer = new WaveFileWriter(new IgnoreDisposeStream(this.recordedStream), captureFormat);
        }

        /// <summary>
        /// Ensures that this device has the ability to record
        /// </summary>
        private void EnsureDeviceIsCreated()
        {
            if (this.captureDevice == null)
            {
                this.captureDevice = new WaveIn();
                // The handlers are attached once. The device is then reused for later captures.
                this.captureDevice.RecordingStopped += new EventHandler<NAudio.Wave.StoppedEventArgs>(this.OnRecordingStopped);
                this.captureDevice.DataAvailable += new EventHandler<WaveInEventArgs>(this.OnDataAvailable);
            }
        }

        /// <summary>
        /// Called when their is sound to record
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the arguments</param>
        private void OnDataAvailable(object sender, WaveInEventArgs e)
        {
            if (!this.IsCapturing)
            {
                return;
            }

            this.writer.Write(e.Buffer, 0, e.BytesRecorded);
            // The stream length includes the WAV header, so capture stops slightly before the full
            // time of audio.
            if (this.maxCaptureBytes != 0 && this.recordedStream.Length >= this.maxCaptureBytes)
            {
                // we have enough data for the 'bank'
                this.CloseRecording();
            }
        }

        /// <summary>
        /// Called when recording Stops
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">The event arguments</param>
        private void OnRecordingStopped(object sender, EventArgs e)
        {
            this.CloseRecording();
        }

        /// <summary>
        /// Raises the Capture Stopped
        /// </summary>
        private void RaiseCaptureStopped()
        {
            if (this.CaptureStopped != null)
            {
                this.CaptureStopped(this, EventArgs.Empty);
            }
        }
    }
}
