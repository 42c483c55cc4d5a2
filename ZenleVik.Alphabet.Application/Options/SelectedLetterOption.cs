/*
 * Holds a set of single letters as one upper-cased string, which protobuf-net serialises as member
 * 1 so it can be stored as an option value. Letters are upper-cased on add, remove and lookup, so
 * case is ignored. Add and remove ignore blank input and throw on strings longer than one
 * character.
 */
namespace ZenleVik.Alphabet.Application.Options
{
    using ProtoBuf;
    using System;

    [ProtoContract]
    public class SelectedLetterOption
    {
        [ProtoMember(1)]
        string selectedLetters = string.Empty;

        public void AddLetter(string letter)
        {
            if (string.IsNullOrWhiteSpace(letter))
            {
                return;
            }

            if (letter.Length > 1)
            {
                throw new ArgumentException("invalid letter");
            }

            // The Contains check keeps each letter once: adding "a" and then "A" leaves just "A".
            if (!this.selectedLetters.Contains(letter.ToUpper()))
            {
                this.selectedLetters += letter.ToUpper();
            }
        }

        public void RemoveLetter(string letter)
        {
            if (string.IsNullOrWhiteSpace(letter))
            {
                return;
            }

            if (letter.Length > 1)
            {
                throw new ArgumentException("invalid letter");
            }

            // Replace removes every occurrence, so removing a letter that is not present leaves
            // the string unchanged.
            this.selectedLetters = this.selectedLetters.Replace(letter.ToUpper(), string.Empty);
        }

        public bool ContainsLetter(string letter)
        {
            if (string.IsNullOrWhiteSpace(this.selectedLetters))
            {
                return false;
            }

            // Unlike add and remove, this calls ToUpper on the argument directly, so a null letter
            // throws when the set is non-empty.
            return this.selectedLetters.Contains(letter.ToUpper());
        }

        public int Count()
        {
            if (string.IsNullOrWhiteSpace(this.selectedLetters))
            {
                return 0;
            }

            return this.selectedLetters.Length;
        }

        public string GetAll()
        {
            return this.selectedLetters;
        }
    }
}
