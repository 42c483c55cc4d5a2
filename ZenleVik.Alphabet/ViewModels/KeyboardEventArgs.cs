/*
 * Event arguments carrying the name of a pressed key as a string.
 */
using System;

namespace ZenleVik.Alphabet.ViewModels
{
    public class KeyboardEventArgs : EventArgs
    {
        public KeyboardEventArgs(string keyPressed)
        {
            KeyPressed = keyPressed;
        }

        public string KeyPressed { get; set; }
    }
}
