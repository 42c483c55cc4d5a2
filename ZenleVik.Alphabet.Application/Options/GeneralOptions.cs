/*
 * Exposes application settings as typed properties, each backed by its own key in OptionServices.
 * Getters read the stored value, or a built-in default when nothing is stored or the value reads
 * as null. Setters persist the value and then raise PropertyChanged with the property's name, so
 * bound views refresh after the save. Every access goes to the repository, and no values are
 * cached here.
 */
namespace ZenleVik.Alphabet.Application.Options
{
    using ZenleVik.Alphabet.Domain;
    using ZenleVik.Shared.Interfaces;
    using System;

    /// <summary>
    /// The optionService field and OnPropertyChanged come from OptionsBase.
    /// </summary>
    public class GeneralOptions : OptionsBase, IApplicationFirstUse
    {
        public GeneralOptions(OptionServices optionService)
            : base(optionService)
        {
        }

        public bool CheckForUpdates
        {
            // Defaults to true, so update checks stay enabled until false is stored.
            get { return this.optionService.GetOption(OptionKeys.General_CheckForUpdates, true); }
            set { this.optionService.SetOption(OptionKeys.General_CheckForUpdates, value); OnPropertyChanged("CheckForUpdates"); }
        }

        public DateTime DateOfLastUpdateCheck
        {
            // DateTime.MinValue as the default makes a never-recorded check read as earlier than
            // any real date.
            get { return this.optionService.GetOption(OptionKeys.General_DateOfLastUpdateCheck, DateTime.MinValue); }
            // Written as permanent, though the flag takes effect only on the first write of this
            // key, because later writes keep the stored flag.
            set { this.optionService.SetOption(OptionKeys.General_DateOfLastUpdateCheck, value, true); OnPropertyChanged("DateOfLastUpdateCheck"); }
        }

        public int CheckForUpdateFrequency
        {
            // Reads as 5 until a value is stored.
            get { return this.optionService.GetOption(OptionKeys.General_CheckForUpdateFrequency, 5); }
            set { this.optionService.SetOption(OptionKeys.General_CheckForUpdateFrequency, value); OnPropertyChanged("CheckForUpdateFrequency"); }
        }

        public DateTime? FirstUseOfApp
        {
            // The explicit DateTime? type argument is needed because a null default gives nothing
            // to infer T from. Null means no first use has been recorded.
            get { return this.optionService.GetOption<DateTime?>(OptionKeys.General_FirstUseOfApp, null); }
            // Stored as permanent, like the date of the last update check.
            set { this.optionService.SetOption(OptionKeys.General_FirstUseOfApp, value, true); OnPropertyChanged("FirstUseOfApp"); }
        }       

        public string FontFamily 
        {
            // Falls back to the font name Candara.
            get { return this.optionService.GetOption(OptionKeys.General_FontFamily, "Candara"); }
            set { this.optionService.SetOption(OptionKeys.General_FontFamily, value); OnPropertyChanged("FontFamily"); }         
        }

        public string OptionsPassword
        {
            // An unset value reads as an empty string rather than null.
            get { return this.optionService.GetOption(OptionKeys.General_OptionsPassword, string.Empty); }
            set { this.optionService.SetOption(OptionKeys.General_OptionsPassword, value); OnPropertyChanged("OptionsPassword"); }
        }

        public bool LearnIncludePhonics
        {
            get { return this.optionService.GetOption(OptionKeys.General_LearnIncludePhonics, true); }
            set { this.optionService.SetOption(OptionKeys.General_LearnIncludePhonics, value); OnPropertyChanged("LearnIncludePhonics"); }
        }

        public LearnDisplayTypes LearnDisplayType
        {
            // Enum values go through protobuf-net like any other option; BothCases is used when
            // nothing is stored.
            get { return this.optionService.GetOption(OptionKeys.General_LearnDisplayType, LearnDisplayTypes.BothCases); }
            set { this.optionService.SetOption(OptionKeys.General_LearnDisplayType, value); OnPropertyChanged("LearnDisplayType"); }
        }

        public bool ShowQwertyKeyboard
        {
            get { return this.optionService.GetOption(OptionKeys.General_ShowQwertyKeyboard, false); }
            set { this.optionService.SetOption(OptionKeys.General_ShowQwertyKeyboard, value); OnPropertyChanged("ShowQwertyKeyboard"); }
        }

        public bool CheckUseUpperCase
        {
            get { return this.optionService.GetOption(OptionKeys.General_CheckUseUpperCase, false); }
            set { this.optionService.SetOption(OptionKeys.General_CheckUseUpperCase, value); OnPropertyChanged("CheckUseUpperCase"); }
        }

        public int BalloonSpeed
        {
            // Reads as 6 until a value is stored.
            get { return this.optionService.GetOption(OptionKeys.General_BalloonSpeed, 6); }
            set { this.optionService.SetOption(OptionKeys.General_BalloonSpeed, value); OnPropertyChanged("BalloonSpeed"); }
        }

        public bool WhenTestingUseTrickyLettersMore
        {
            get { return this.optionService.GetOption(OptionKeys.General_WhenTestingUseTrickyLettersMore, false); }
            set { this.optionService.SetOption(OptionKeys.General_WhenTestingUseTrickyLettersMore, value); OnPropertyChanged("WhenTestingUseTrickyLettersMore"); }
        }

        public bool SingUseUpperCase
        {
            get { return this.optionService.GetOption(OptionKeys.General_SingUseUpperCase, true); }
            set { this.optionService.SetOption(OptionKeys.General_SingUseUpperCase, value); OnPropertyChanged("SingUseUpperCase"); }
        }

        public bool CheckWordUsesPhonics
        {
            get { return this.optionService.GetOption(OptionKeys.General_CheckWordUsesPhonics, false); }
            set { this.optionService.SetOption(OptionKeys.General_CheckWordUsesPhonics, value); OnPropertyChanged("CheckWordUsesPhonics"); }
        }

        public SelectedLetterOption LearnLettersToHide
        {
            // Every read returns a fresh object, either deserialised or newly created. Changes
            // made with AddLetter or RemoveLetter are saved only when the object is assigned back
            // through this setter.
            get { return this.optionService.GetOption(OptionKeys.General_LearnLettersToHide, new SelectedLetterOption()); }
            set { this.optionService.SetOption(OptionKeys.General_LearnLettersToHide, value); OnPropertyChanged("LearnLettersToHide"); }
        }
    }

    /// <summary>
    /// Members take the implicit values 0, 1 and 2 in this order, and saved settings depend on
    /// those values. Reordering them would change how stored options read back.
    /// </summary>
    public enum LearnDisplayTypes
    {
        BothCases,
        LowerCase,
        UpperCase
    }
}
