/*
 * Stores and reads typed option values as protobuf-net byte arrays, keyed by string, through an
 * option repository. A read fetches the Option by key and deserialises SerialisedValue into the
 * requested type. It falls back to the caller's default when the key is missing or the result is
 * null. A write fetches or creates the Option, serialises the new value into SerialisedValue, then
 * inserts or updates it.
 */
namespace ZenleVik.Alphabet.Application
{
    using ZenleVik.Alphabet.Data;
    using ZenleVik.Alphabet.Domain;
    using ProtoBuf;
    using System.IO;

    public class OptionServices
    {
        private IOptionRepository optionRepository;

        public OptionServices(IOptionRepository optionRepository)
        {
            this.optionRepository = optionRepository;
        }

        public Option GetOption(string key)
        {
            return this.optionRepository.GetOption(key);
        }

        public T GetOption<T>(string key, T defaultValue)
        {
            Option option = this.GetOption(key);
            if (option == null)
            {
                return defaultValue;
            }

            // The bytes are deserialised as T and cached on option.Value; if the result is not a T
            // or is null, defaultValue is returned instead.
            using (MemoryStream stream = new MemoryStream(option.SerialisedValue))
            {
                option.Value = Serializer.Deserialize<T>(stream);
            }

            T result = default(T);

            if (option.Value is T)
            {
                result = (T)option.Value;
            }

            if (result == null)
            {
                return defaultValue;
            }

            return result;
        }

        public void SetOption<T>(string key, T value, bool isPermanent = false)
        {
            Option option = this.GetOption(key);
            // IsPermanent is applied only when the option is first created; writing to an existing
            // key keeps its stored flag.
            if (option == null)
            {
                option = new Option
                {
                    Key = key,
                    Value = value,
                    IsPermanent = isPermanent
                };
            }
            else
            {
                option.Value = value;
            }

            using (MemoryStream stream = new MemoryStream())
            {
                // Casting back to T makes protobuf-net serialise with the caller's type rather
                // than object.
                Serializer.Serialize(stream, (T)option.Value);
                option.SerialisedValue = stream.ToArray();
            }

            this.SaveOption(option);
        }

        private void SaveOption(Option option)
        {
            // A zero OptionId means the option was newly built in SetOption and is inserted;
            // otherwise the existing row is updated.
            if (option.OptionId == 0)
            {
                this.optionRepository.Insert(option);
            }
            else
            {
                this.optionRepository.Update(option);
            }
        }
    }
}
