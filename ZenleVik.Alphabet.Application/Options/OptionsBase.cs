/*
 * Gives option classes a shared OptionServices reference and property-change notification. It also
 * provides an Error property and a string indexer, shaped like IDataErrorInfo, whose per-property
 * messages come from a caller-supplied delegate.
 */
namespace ZenleVik.Alphabet.Application.Options
{
    using System;
    using System.ComponentModel;

    public abstract class OptionsBase : INotifyPropertyChanged
    {
        protected OptionServices optionService;

        public OptionsBase(OptionServices optionService)
        {
            this.optionService = optionService;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Error
        {
            get { return string.Empty; }
        }

        public Func<string, string> DataErrorInfoAction { get; set; }

        /// <summary>
        /// With no DataErrorInfoAction set, every column reports an empty string, meaning no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (this.DataErrorInfoAction != null)
                {
                    return this.DataErrorInfoAction(columnName);
                }

                return string.Empty;
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The null check skips raising the event when nobody has subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
