/*
 * Saves a sound through the injected repository, inserting it when SoundId is zero and updating it
 * otherwise.
 */
namespace ZenleVik.Alphabet.Application
{
    using ZenleVik.Alphabet.Data;
    using ZenleVik.Alphabet.Domain;

    public class SoundServices
    {
        private ISoundRepository soundRepository;

        public SoundServices(ISoundRepository soundRepository)
        {
            this.soundRepository = soundRepository;
        }

        public void SaveSound(Sound sound)
        {
            // Zero marks a sound with no stored row yet.
            if (sound.SoundId == 0)
            {
                this.soundRepository.Insert(sound);
            }
            else
            {
                this.soundRepository.Update(sound);
            }
        }
    }
}
