namespace ZenleVik.Shared.Sound
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using ZenleVik.Shared.Classes;
    using ZenleVik.Utils;
    using NAudio.Wave;
    using NAudio.Wave.SampleProviders;

    /// <summary>
    /// A sound editor for simple editing of the a sound
    /// </summary>
    public class SoundEditor
    {
        /// <summary>
        /// History of the edits to this recording
        /// </summary>
        private EditHistory<byte[]> editHistory;

        /// <summary>
        /// the NAudio Wrapper Player to use for Playback
        /// </summary>
        private NAudioSoundPlayer naudioSoundPlayer = new NAudioSoundPlayer();

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundEditor" /> class.
        /// </summary>        
        /// <param name="soundData">the inital sound data</param>
        public SoundEditor(byte[] soundData)
        {
            // The original data becomes the first history entry. SetupWaveForm reads that entry.
            this.editHistory = new EditHistory<byte[]>(soundData);
            this.SetupWaveForm();
        }
        
        /// <summary>
        /// Gets the sample of minimum end values of the wav file during a part of the recording
        /// </summary>
        public List<float> MinValues { get; private set; }

        /// <summary>
        /// Gets the sample of maximum end values of the wav file during a part of the recording
        /// </summary>
        public List<float> MaxValues { get; private set; }

        /// <summary>
        /// Gets the total length of the full recording
        /// </summary>
        public double TotalLengthOfSound { get; private set; }
        
        /// <summary>
        /// Gets the latest data from the recording chain
        /// </summary>
        public byte[] CurrentRecording
        {
            get
            {
                return this.editHistory.GetCurrent();
            }
        }

        /// <summary>
        /// Gets or sets the current sound data based on the current transaction
        /// </summary>
        private byte[] CurrentSoundData
        {
            get
            {
                return this.editHistory.GetCurrent();
            }

            set
            {
                // Each assignment adds a new history entry rather than replacing the current one,
                // so every edit can be undone.
                this.editHistory.AddNew(value);
            }
        }

        /// <summary>
        /// A function to normalise a wave sound
        /// </summary>        
        /// <param name="inData">the data to normalise</param>
        /// <returns>the bytes array of the normalised sound</returns>
        /// <remarks>NAudio can only normalise wave files</remarks>
        public static byte[] NormaliseSound(byte[] inData)
        {
            byte[] data;
            using (MemoryStream inStream = new MemoryStream(inData))
            {
                byte[] soundBuffer = new byte[1024];

                using (WaveFileReader reader = new WaveFileReader(inStream))
                {
                    using (MemoryStream outStream = new MemoryStream())
                    {
                        using (WaveFileWriter writer = new WaveFileWriter(outStream, reader.WaveFormat))
                        {
                            // Find the current maximum volume (peak)
                            short peak = 0;
                            // The first pass only finds the peak. It reads the data as 16-bit
                            // little-endian samples.
                            while (reader.Position < reader.Length)
                            {
                                reader.Read(soundBuffer, 0, soundBuffer.Length);
                                int samplesRead = soundBuffer.Length / 2;
                                for (int sampleNo = 0; sampleNo < samplesRead; sampleNo++)
                                {
                                    int sampleOffset = sampleNo * 2;
                                    short sampleVal = BitConverter.ToInt16(soundBuffer, sampleOffset);
                                    // Math.Abs would throw on short.MinValue. Subtracting one
                                    // wraps it to short.MaxValue, which is a valid peak.
                                    if (sampleVal == short.MinValue)
                                    {
                                        sampleVal = (short)(sampleVal - 1);
                                    }

                                    peak = Math.Max(peak, Math.Abs(sampleVal));
                                }
                            }

                            // Return to start of file so we can rescan it for real
                            reader.Seek(0, SeekOrigin.Begin);

                            // Calculate scaling factor
                            double scalingFactor = short.MaxValue / (double)peak;

                            while (reader.Position < reader.Length)
                            {
                                int bytesRead = reader.Read(soundBuffer, 0, soundBuffer.Length);
                                int samplesRead = bytesRead / 2;
                                for (int sampleNo = 0; sampleNo < samplesRead; sampleNo++)
                                {
                                    int sampleOffset = sampleNo * 2;
                                    short sampleVal = BitConverter.ToInt16(soundBuffer, sampleOffset);
                                    // The cast to short truncates toward zero.
                                    sampleVal = (short)(sampleVal * scalingFactor);
                                    // The scaled sample is written back in place, low byte first.
                                    soundBuffer[sampleOffset] = (byte)(sampleVal & 0xFF);
                                    soundBuffer[sampleOffset + 1] = (byte)((sampleVal >> 8) & 0xFF);
                                }

                                writer.Write(soundBuffer, 0, bytesRead);
                            }
                        }

                        data = outStream.ToArray();
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Trims a wav file
        /// </summary>                
        /// <param name="inputSoundData">the input wve file as a byte array</param>
        /// <param name="cutFromStart">the amount to cut from the start of the sound</param>
        /// <param name="cutFromEnd">the amount to cur from the end of the sound</param>
        /// <returns>the bytes of the edited sound</returns>
        [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveDefaultConstructors", Justification = "Reviewed. Suppression is OK here.")]
        public static byte[] TrimWavFile(byte[] inputSoundData, TimeSpan cutFromStart, TimeSpan cutFromEnd)
        {
            byte[] soundData = null;
            using (MemoryStream inputStream = new MemoryStream(inputSoundData))
            {
                using (WaveFileReader reader = new WaveFileReader(inputStream))
                {
                    using (MemoryStream outputStream = new MemoryStream())
                    {
                        using (WaveFileWriter writer = new WaveFileWriter(outputStream, reader.WaveFormat))
                        {
                            // Worked example: 44100 Hz, 16-bit mono is 88200 bytes a second, which
                            // gives 88.2 bytes per millisecond.
                            double bytesPerMillisecond = reader.WaveFormat.AverageBytesPerSecond / 1000.0;

                            // The byte position is truncated to a whole number after multiplying.
                            int startPos = (int)(cutFromStart.TotalMilliseconds * bytesPerMillisecond);
                            // The position is rounded down to a whole block so that a cut never
                            // splits a sample frame. For example, 1001 with BlockAlign 4 becomes
                            // 1000.
                            startPos = startPos - (startPos % reader.WaveFormat.BlockAlign);

                            int endPos = 0;
                            int sourceBytesLength = (int)reader.Length;
                            // TimeSpan.MaxValue means keep everything up to the end.
                            if (cutFromEnd == TimeSpan.MaxValue)
                            {
                                endPos = sourceBytesLength;
                            }
                            else
                            {
                                // cutFromEnd is a position measured from the start, not an amount
                                // taken off the end.
                                endPos = (int)(cutFromEnd.TotalMilliseconds * bytesPerMillisecond);
                                endPos = endPos - (endPos % reader.WaveFormat.BlockAlign);

                                if (endPos > sourceBytesLength)
                                {
                                    // An end past the data is clamped to the data length.
                                    endPos = sourceBytesLength;
                                }
                            }

                            TrimWavFile(reader, writer, startPos, endPos);
                        }

                        soundData = outputStream.ToArray();
                    }
                }
            }

            return soundData;
        }

        /// <summary>
        /// Combines a lot of wav files into 1 recording. They should all be the same format
        /// </summary>        
        /// <param name="sourceData">The list of bytes to concatenate in order</param>
        /// <returns>The bytes of the sound</returns>
        [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveDefaultConstructors", Justification = "Reviewed. Suppression is OK here.")]
        public static byte[] Concatenate(IEnumerable<byte[]> sourceData)
        {
            byte[] soundData = null;

            // Null or empty input returns null.
            if (sourceData == null || sourceData.Count() == 0)
            {
                return null;
            }

            WaveFormat waveFormat = null;
            // The output format is taken from the first sound. Every sound must match it.
            using (WaveFileReader reader = new WaveFileReader(new MemoryStream(sourceData.First())))
            {
                waveFormat = reader.WaveFormat;
            }

            using (MemoryStream outputStream = new MemoryStream())
            {
                using (WaveFileWriter writer = new WaveFileWriter(outputStream, waveFormat))
                {
                    foreach (byte[] sound in sourceData)
                    {
                        MemoryStream memoryStream = new MemoryStream(sound);

                        using (WaveFileReader reader = new WaveFileReader(memoryStream))
                        {
                            // A mismatch throws. Output already written is discarded with the
                            // stream.
                            if (!reader.WaveFormat.Equals(writer.WaveFormat))
                            {
                                throw new InvalidOperationException("Can't concatenate WAV Files that don't share the same format");
                            }

                            byte[] data = StreamHelper.ReadFully(reader);
                            writer.Write(data, 0, data.Length);
                        }
                    }
                }

                soundData = outputStream.ToArray();
            }

            return soundData;
        }

        /// <summary>
        /// Plays a section of the current recording
        /// </summary>        
        /// <param name="startTime">the start time (in seconds)</param>
        /// <param name="endTime">the end time (in seconds)</param>
        /// <param name="callback">the callback to be called when finished playing</param>
        public void Play(double startTime, double endTime, Action callback)
        {
            WaveStream stream = this.GetWaveStream(this.CurrentSoundData);
            this.naudioSoundPlayer.PlaySoundFromStream(stream, startTime, endTime, callback);
        }

        /// <summary>
        /// Removes a section from a recording of a set amount of time from the start and end of the WAV file
        /// </summary>        
        /// <param name="startOfSectionTime">how much time from start to cut out</param>
        /// <param name="endOfSectionTime">how much time from the end to start to keep</param>
        public void RemoveAllButSection(TimeSpan startOfSectionTime, TimeSpan endOfSectionTime)
        {
            // find and remove the part we dont want to keep first to preserve the timing
            this.CurrentSoundData = TrimWavFile(this.CurrentSoundData, startOfSectionTime, endOfSectionTime);

            // Reload the current results to the wav form etc
            this.SetupWaveForm();
        }

        /// <summary>
        /// Removes a section from the wav file by cutting and pasting the 2 resultant ones
        /// </summary>        
        /// <param name="startOfSectionTime">where does the section to remove star</param>
        /// <param name="endOfSectionTime">where does the section to remove end</param>
        public void RemoveSection(TimeSpan startOfSectionTime, TimeSpan endOfSectionTime)
        {
            // find the first section
            byte[] firstSection = TrimWavFile(this.CurrentSoundData, TimeSpan.FromSeconds(0), startOfSectionTime);

            // find the second section
            byte[] secondSection = TrimWavFile(this.CurrentSoundData, endOfSectionTime, TimeSpan.MaxValue);

            // join them
            List<byte[]> sections = new List<byte[]>();
            sections.Add(firstSection);
            sections.Add(secondSection);
            this.CurrentSoundData = Concatenate(sections);
           
            // Reload the current results to the wav form etc
            this.SetupWaveForm();
        }
        
        /// <summary>
        /// Undo the last edit
        /// </summary>
        /// <returns>whether it was successful</returns>
        public bool Undo()
        {
            if (this.editHistory.Undo())
            {
                // Reload the current results to the wav form etc
                this.SetupWaveForm();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Whether anything can be undone
        /// </summary>
        /// <returns>if it can</returns>
        public bool CanUndo()
        {
            return this.editHistory.CanUndo();
        }

        /// <summary>
        /// Redo the last edit
        /// </summary>
        /// <returns>whether it was successful</returns>
        public bool Redo()
        {
            if (this.editHistory.Redo())
            {
                // Reload the current results to the wav form etc
                this.SetupWaveForm();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Whether anything can be redone
        /// </summary>
        /// <returns>if it can</returns>
        public bool CanRedo()
        {
            return this.editHistory.CanRedo();
        }

        /// <summary>
        /// Normalise the sound data according to peak levels
        /// </summary>
        /// <remarks>NB: WAV files only for now</remarks>
        public void Normalise()
        {
            // Normalise the wav and store the normalise result as the current sound data
            this.CurrentSoundData = NormaliseSound(this.CurrentSoundData);
            this.SetupWaveForm();
        }

        /// <summary>
        /// Trims a wav file
        /// </summary>        
        /// <param name="reader">Input wav reader</param>
        /// <param name="writer">Output wav writer</param>
        /// <param name="startPos">How many bytes into the source file to start</param>
        /// <param name="endPos">How many bytes into the source file to end</param>
        private static void TrimWavFile(WaveFileReader reader, WaveFileWriter writer, int startPos, int endPos)
        {
            // Positions are byte offsets into the data chunk, not into the whole file.
            reader.Position = startPos;
            byte[] buffer = new byte[1024];
            // The loop ends only when the reader position reaches endPos.
            while (reader.Position < endPos)
            {
                int bytesRequired = (int)(endPos - reader.Position);
                if (bytesRequired > 0)
                {
                    int bytesToRead = Math.Min(bytesRequired, buffer.Length);
                    int bytesRead = reader.Read(buffer, 0, bytesToRead);
                    if (bytesRead > 0)
                    {
                        writer.Write(buffer, 0, bytesRead);
                    }
                }
            }
        }

        /// <summary>
        /// Scans the wav file in this recording to setup the wavform
        /// </summary>        
        private void SetupWaveForm()
        {
            // Open and scan the exsting file
            using (WaveStream reader = this.GetWaveStream(this.CurrentSoundData))
            {
                // TotalLengthOfSound is in seconds, and GetSampleCount uses it.
                this.TotalLengthOfSound = reader.TotalTime.TotalSeconds;

                var sampleCount = this.GetSampleCount(this.TotalLengthOfSound);
                var minValList = new List<float>();
                var maxValList = new List<float>();

                if (reader != null)
                {
                    int bytes = 0;
                    var samplesRead = 1;
                    while (samplesRead != 0)
                    {
                        // SampleChannel converts the data to floats. Each read of sampleCount
                        // samples becomes one min and max point. For example, 2 s at 44100 Hz mono
                        // uses 200 samples per point, giving about 441 points.
                        var sampleChannel = new SampleChannel(reader, true);
                        var samples = new float[sampleCount];

                        // The last read returns 0 and still adds one point before the loop ends.
                        samplesRead = sampleChannel.Read(samples, 0, sampleCount);

                        bytes += sampleCount;

                        minValList.Add(samples.Min());
                        maxValList.Add(samples.Max());
                    }

                    this.MinValues = minValList;
                    this.MaxValues = maxValList;
                }
            }
        }

        /// <summary>
        /// Gets the number of samples based on the length of the sound
        /// </summary>        
        /// <param name="totalLengthOfSound">the length of the sound</param>
        /// <returns>the number of samples</returns>
        private int GetSampleCount(double totalLengthOfSound)
        {
            // Shorter sounds use fewer samples per point so that the waveform still has enough
            // points to draw.
            if (totalLengthOfSound < 0.5)
            {
                return 20;
            }
            else if (totalLengthOfSound < 1)
            {
                return 50;
            }            
            else if (totalLengthOfSound < 1.5)
            {
                return 100;
            }            
            else
            {
                return 200;
            }
        }

        /// <summary>
        /// Handles the loading of new, wav files only for now
        /// </summary>
        /// <param name="soundData">the sound data to open</param>
        /// <returns>the wave stream from the sound data</returns>
        private WaveStream GetWaveStream(byte[] soundData)
        {
            // Only WAV data is handled. The reader wraps a stream over the given array.
            return new WaveFileReader(new MemoryStream(soundData));
        }
    }
}
