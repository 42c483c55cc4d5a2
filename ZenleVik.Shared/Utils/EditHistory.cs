using System.Collections.Generic;

namespace ZenleVik.Utils
{
    /// <summary>
    /// A list of values with a current position: undo steps back, redo steps forward, and a new
    /// value drops anything that had been undone.
    /// </summary>
    public class EditHistory<T>
    {
        private readonly List<T> history = new List<T>();
        private int current;

        public EditHistory(T first)
        {
            this.history.Add(first);
        }

        public T GetCurrent()
        {
            return this.history[this.current];
        }

        public void AddNew(T value)
        {
            this.history.RemoveRange(this.current + 1, this.history.Count - this.current - 1);
            this.history.Add(value);
            this.current++;
        }

        public bool CanUndo()
        {
            return this.current > 0;
        }

        public bool Undo()
        {
            if (!this.CanUndo())
                return false;

            this.current--;
            return true;
        }

        public bool CanRedo()
        {
            return this.current < this.history.Count - 1;
        }

        public bool Redo()
        {
            if (!this.CanRedo())
                return false;

            this.current++;
            return true;
        }
    }
}
