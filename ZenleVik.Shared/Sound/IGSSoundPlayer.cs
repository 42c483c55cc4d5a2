namespace ZenleVik.Shared.Sound
{
	/// <summary>
	/// Defines an interface which describes a class that is responsible for playing audio files for the Application
	/// </summary>
	public interface IGSSoundPlayer
	{
		/// <summary>
		/// Play queued sound effects
		/// </summary>
		/// <param name="callback">Callback action to call when the sound has been played</param>
		void Play(System.Action callback = null);

		/// <summary>
		/// Play a sound effect from a sound file path. The file will first be unzipped and stored in a temp directory. 
		/// </summary>
		/// <param name="filename">Path to the sounds effects file relative to the base sound directory</param>
		/// <param name="callback">Callback action to call when the sound has been played</param>
		void Play(string filename, System.Action callback = null);

		/// <summary>
		/// Play a sound effect from a byte array
		/// </summary>
		/// <param name="soundData">Sound data as byte array</param>
		/// <param name="soundType">File extension of the sound (wav or mp3)</param>
		/// <param name="callback">Callback action to call when the sound has been played</param>
		void Play(byte[] soundData, string soundType, System.Action callback = null);

		/// <summary>
		/// Queue sound effect to play from a sound file path. The file will first be unzipped and stored in a temp directory. 
		/// </summary>
		/// <param name="filename">Path to the sounds effects file relative to the base sound directory</param>
		/// <returns>IGSSoundPlayer interface</returns>
		IGSSoundPlayer QueueSound(string filename);

		/// <summary>
		/// Queue sound effect to play from a byte array.
		/// </summary>
		/// <param name="soundData">Sound data as byte array</param>
		/// <param name="soundType">File extension of the sound (wav or mp3)</param>
		/// <returns>IGSSoundPlayer interface</returns>
		IGSSoundPlayer QueueSound(byte[] soundData, string soundType);

        /// <summary>
        /// Queue sounds to play either from file or text input
        /// </summary>
        /// <param name="soundData">Sound Data if the file is given</param>
        /// <param name="soundType">Sound type of the file if the file is given</param>
        /// <param name="useComputerVoice">Use the computer voice to say the sound</param>
        /// <param name="wordsToSpeak">Words to read out with the computer voice if used</param>
        /// <returns>IGSSoundPlayer interface</returns>
        IGSSoundPlayer QueueSound(byte[] soundData, string soundType, bool useComputerVoice, string wordsToSpeak);

        /// <summary>
        /// Gets a value indicating whether IsPlaying
        /// </summary>
        bool IsPlaying { get; set; }

        /// <summary>
        /// Stop the sound player
        /// </summary>
        /// <returns>IGSSoundPlayer interface</returns>
        IGSSoundPlayer Stop();

        /// <summary>
        /// Gets a value indicating whether IsComputerVoiceAvailable
        /// </summary>
        bool IsComputerVoiceAvailable { get; }
	}
}
