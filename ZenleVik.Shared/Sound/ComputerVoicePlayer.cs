using System;
using System.Speech.Synthesis;

namespace ZenleVik.Shared.Sound
{
    /// <summary>
    /// Speaks text with the system voice at a slow rate, then runs an optional callback.
    /// </summary>
    internal class ComputerVoicePlayer
    {
        private SpeechSynthesizer speechSynthesizer;

        internal bool IsComputerVoiceAvailable
        {
            get
            {
                //Issue #67 - Do not use and 'using' statements here as we need to dispose of the SpeechSynthesier but the Dispose method hangs in this use case.
                return new SpeechSynthesizer().GetInstalledVoices().Count > 0;
            }
        }

        internal void Play(string wordsToSpeak, Action callback = null)
        {
            // The callback still runs when nothing is spoken, so callers always get completion.
            if (string.IsNullOrWhiteSpace(wordsToSpeak) || !IsComputerVoiceAvailable)
            {
                Callback(callback);
                return;
            }

            // Each call makes a new synthesizer; the field only holds the latest one, so an
            // earlier one still speaking is not stopped.
            SpeechSynthesizer synthesizer = speechSynthesizer = new SpeechSynthesizer();
            // Rate runs from -10 to 10; -5 speaks noticeably slower than normal for spelling
            // words.
            speechSynthesizer.Rate = -5;

            // Each completion disposes its own synthesizer, and clears the field only if no
            // later call has replaced it.
            speechSynthesizer.SpeakCompleted += (o, e) =>
            {
                synthesizer.Dispose();
                if (speechSynthesizer == synthesizer)
                {
                    speechSynthesizer = null;
                }
                Callback(callback);
            };

            speechSynthesizer.SpeakAsync(wordsToSpeak);
        }

        private static void Callback(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
