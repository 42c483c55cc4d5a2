/*
 * Builds a three-row on-screen keyboard of letter view models and reports letter presses to a
 * listener. OnInitialize builds all rows from the chosen layout and case. Setting KeyboardStyle or
 * DisplayInUpperCase calls it again, so the rows are replaced rather than edited. LetterSelected
 * raises KeyPressed with the pressed letter. HighlightLetter and Clear set or reset the
 * correctly-selected flag on letters found through the flattened Rows list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

using Caliburn.Micro;

namespace ZenleVik.Alphabet.ViewModels
{
    // Keyboard 
    public class KeyboardViewModel : AlphabetViewModel
    {
        private KeyboardStyles keyboardStyle;
        public KeyboardStyles KeyboardStyle
        {
            get { return this.keyboardStyle; }
            set
            {
                this.keyboardStyle = value;
                this.NotifyOfPropertyChange(() => this.KeyboardStyle);
                // Rebuilding replaces every row, so highlighting on the old rows is lost.
                this.OnInitialize();
            }
        }

        private bool displayInUpperCase = false;
        public bool DisplayInUpperCase
        {
            get { return this.displayInUpperCase; }
            set
            {
                this.displayInUpperCase = value;
                this.NotifyOfPropertyChange(() => this.DisplayInUpperCase);
                this.OnInitialize();
            }
        }

        private ObservableCollection<CheckLetterViewModel> row1;
        public ObservableCollection<CheckLetterViewModel> Row1
        {
            get { return this.row1; }
            set
            {
                this.row1 = value;
                this.NotifyOfPropertyChange(() => this.Row1);
            }
        }

        private ObservableCollection<CheckLetterViewModel> row2;
        public ObservableCollection<CheckLetterViewModel> Row2
        {
            get { return this.row2; }
            set
            {
                this.row2 = value;
                this.NotifyOfPropertyChange(() => this.Row2);
            }
        }

        private ObservableCollection<CheckLetterViewModel> row3;
        public ObservableCollection<CheckLetterViewModel> Row3
        {
            get { return this.row3; }
            set
            {
                this.row3 = value;
                this.NotifyOfPropertyChange(() => this.Row3);
            }
        }

        /// <summary>
        /// Builds a new flat list from the three rows on each read; changes to the list itself are
        /// not kept, but the letter view models in it are the ones the rows hold.
        /// </summary>
        private List<CheckLetterViewModel> Rows
        {
            get 
            {
                List<CheckLetterViewModel> rows = this.Row1.ToList();
                rows.AddRange(this.Row2);
                rows.AddRange(this.Row3);
                return rows;
            }
        }

        private int maxLettersInRow;
        public int MaxLettersInRow
        {
            get { return this.maxLettersInRow; }
            set 
            { 
                this.maxLettersInRow = value;
                this.NotifyOfPropertyChange(() => this.MaxLettersInRow);
            }
        }

        /// <summary>
        /// Changing this does not rebuild the rows; the new value applies at the next OnInitialize.
        /// </summary>
        private string lettersToHide = string.Empty;
        public string LettersToHide
        {
            get { return this.lettersToHide; }
            set
            {
                this.lettersToHide = value;
                this.NotifyOfPropertyChange(() => this.LettersToHide);
            }
        }

        public event EventHandler<KeyboardEventArgs> KeyPressed;
        public void LetterSelected(CheckLetterViewModel checkLetterViewModel)
        {
            // KeyPressed is raised only when a listener is attached and a letter was passed in.
            if (this.KeyPressed != null && checkLetterViewModel != null)
            {
                this.KeyPressed(this, new KeyboardEventArgs(checkLetterViewModel.Letter));
            }
        }

        public void HighlightLetter(string letterToMatch)
        {
            // Matching ignores case, so "a" finds the "A" key in upper-case display; only the
            // first match is flagged, and an unknown letter changes nothing.
            CheckLetterViewModel checkLetterViewModel = this.Rows.FirstOrDefault(x =>
                x.Letter.Equals(letterToMatch, StringComparison.InvariantCultureIgnoreCase));
            if (checkLetterViewModel != null)
            {
                checkLetterViewModel.HasBeenCorrectlySelected = true;
            }
        }

        public void Clear()
        {
            if (this.Rows != null)
            {
                this.Rows.ForEach(x => x.HasBeenCorrectlySelected = false);
            }
        }

        #region Constructors
        public KeyboardViewModel()
            : base()
        {
        }

        public KeyboardViewModel(string lettersToHide)
            : this()
        {
            // Writes the field without raising change notification; a null argument becomes an
            // empty string, so the later Contains calls have a string to search.
            this.lettersToHide = lettersToHide ?? string.Empty;
        }
        #endregion

        #region Overrides
        protected override void OnInitialize()
        {
            string letters1, letters2, letters3;
            // Any style other than Qwerty gets alphabetical rows.
            if (this.KeyboardStyle == KeyboardStyles.Qwerty)
            {
                letters1 = "QWERTYUIOP";
                letters2 = "ASDFGHJKL";
                letters3 = "ZXCVBNM";
            } 
            else
            {
                letters1 = "ABCDEFGHI";
                letters2 = "JKLMNOPQR";
                letters3 = "STUVWXYZ";
            }
            // Letters are lower-cased unless DisplayInUpperCase is set; the displayed case does
            // not change the hide check below.
            if (!this.displayInUpperCase)
            {
                letters1 = letters1.ToLower();
                letters2 = letters2.ToLower();
                letters3 = letters3.ToLower();
            }
            this.Row1 = new ObservableCollection<CheckLetterViewModel>(letters1.Select(x =>
                new CheckLetterViewModel(x.ToString(), this.lettersToHide.Contains(x.ToString().ToUpper()))));
            this.Row2 = new ObservableCollection<CheckLetterViewModel>(letters2.Select(x =>
                new CheckLetterViewModel(x.ToString(), this.lettersToHide.Contains(x.ToString().ToUpper()))));
            this.Row3 = new ObservableCollection<CheckLetterViewModel>(letters3.Select(x =>
                new CheckLetterViewModel(x.ToString(), this.lettersToHide.Contains(x.ToString().ToUpper()))));
            // Widest row length: 10 for Qwerty (rows of 10, 9 and 7) and 9 for alphabetical (rows
            // of 9, 9 and 8).
            this.MaxLettersInRow = Math.Max(Math.Max(letters1.Length, letters2.Length), letters3.Length);
        }
        #endregion
    }
}
