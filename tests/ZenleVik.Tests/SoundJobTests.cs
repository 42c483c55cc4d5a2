/*
 * Checks that SoundRecorder saves a WAV file in the format it captured, with no capture device
 * present. It calls the private CreateCaptureStream and OnDataAvailable through reflection, in the
 * order a capture device would drive them. The recorder receives one second of 16-bit stereo at
 * 44100 Hz, is closed, and is saved to a temporary file. NAudio's WaveFileReader then reads that
 * file back.
 */
using System;
using System.IO;
using System.Reflection;
using NAudio.Wave;
using Xunit;
using ZenleVik.Shared.Sound;

namespace ZenleVik.Tests
{
    public class SoundJobTests
    {
        [Fact]
        public void ASavedRecordingKeepsTheCapturedRateAndChannels()
        {
            // There is no microphone here, so the recorder is fed the way its capture device feeds it.
            var recorder = new SoundRecorder();
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            // The reflected names must match the private members exactly, because GetMethod
            // returns null for an unknown name and the Invoke call on it then throws.
            typeof(SoundRecorder).GetMethod("CreateCaptureStream", flags).Invoke(recorder, new object[] { new WaveFormat(44100, 2) });
            recorder.IsCapturing = true;
            // One second of frames, the left sample 1000 and the right -1000.
            byte[] audio = new byte[44100 * 4];
            // Each frame is 4 bytes, with the left short at i and the right short at i + 2, so
            // 44100 frames fill 44100 * 4 bytes.
            for (int i = 0; i < audio.Length; i += 4)
            {
                BitConverter.GetBytes((short)1000).CopyTo(audio, i);
                BitConverter.GetBytes((short)-1000).CopyTo(audio, i + 2);
            }

            typeof(SoundRecorder).GetMethod("OnDataAvailable", flags).Invoke(recorder, new object[] { null, new WaveInEventArgs(audio, audio.Length) });
            // The recording is closed before SaveCurrentRecording is called, which is the order
            // the recorder's public methods are used in here.
            recorder.CloseRecording();

            string file = Path.GetTempFileName();
            try
            {
                recorder.SaveCurrentRecording(file);
                using (var reader = new WaveFileReader(file))
                {
                    Assert.Equal(44100, reader.WaveFormat.SampleRate);
                    Assert.Equal(2, reader.WaveFormat.Channels);
                    var frame = new byte[4];
                    // Reading back the first frame checks that the sample values survived as well
                    // as the header's rate and channel count.
                    reader.Read(frame, 0, frame.Length);
                    Assert.Equal(1000, BitConverter.ToInt16(frame, 0));
                    Assert.Equal(-1000, BitConverter.ToInt16(frame, 2));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
