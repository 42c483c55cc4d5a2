/*
 * Lists the words for one letter as rows of RowSize word view models and lets the user toggle,
 * edit, remove or add words. SelectLetter publishes a fresh Words collection, then a background
 * task fetches batches of ROWS_TO_GET rows from WordServices, cuts them into rows and appends them
 * until the row count from FetchCount is reached, abandoning the load once Words points to another
 * collection. After an edit, a confirmed removal or a saved addition the list is reloaded through
 * SelectLetter, and ShowMessage shows a status line that a DispatcherTimer clears after 4 seconds.
 */
namespace ZenleVik.Alphabet.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Caliburn.Micro;

    using ZenleVik.Alphabet.Application;
    using ZenleVik.Shared.Framework;

    public class SetupWordsViewModel : AlphabetViewModel
    {
        private const int MINWORD_THRESHOLD = 30;

        /// <summary>
        /// Rows requested per background fetch; with the default RowSize of 3 each call asks for
        /// 120 words.
        /// </summary>
        private const int ROWS_TO_GET = 40;

        private int rowSize = 3;

        /// <summary>
        /// Rows of word view models; SelectLetter swaps in a new collection each time, and that
        /// reference tells a running load whether it is still current.
        /// </summary>
        private BindableCollection<List<WordViewModel>> words;

        private string selectedLetter;

        private string message;

        private bool isShowingMessage;

        private WordServices wordServices;

        private DispatcherTimer messageTimer;

        public SetupWordsViewModel(WordServices wordServices)
        {
            this.wordServices = wordServices;
            this.LoadWords();
        }

        public BindableCollection<List<WordViewModel>> Words
        {
            get
            {
                return this.words;
            }

            set
            {
                this.words = value;
                this.NotifyOfPropertyChange(() => this.Words);
            }
        }

        public int RowSize
        {
            get
            {
                return this.rowSize;
            }

            set
            {
                this.rowSize = value;
                this.NotifyOfPropertyChange(() => this.RowSize);
            }
        }

        public string SelectedLetter
        {
            get
            {
                return this.selectedLetter;
            }

            set
            {
                this.selectedLetter = value;
                this.NotifyOfPropertyChange(() => this.SelectedLetter);
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }

            set
            {
                this.message = value;
                this.NotifyOfPropertyChange(() => this.Message);
            }
        }

        public bool IsShowingMessage
        {
            get
            {
                return this.isShowingMessage;
            }

            set
            {
                this.isShowingMessage = value;
                this.NotifyOfPropertyChange(() => this.IsShowingMessage);
            }
        }        

        public void SelectLetter(string letter)
        {
            this.SelectedLetter = letter;
            // Compared below against the number of rows loaded, so the loop treats it as a row
            // count for this RowSize.
            var wordCount = this.wordServices.FetchCount(letter, this.RowSize);
            
            var letterWords = new BindableCollection<List<WordViewModel>>();
            // The new collection is published before loading starts, so the page empties at once
            // and fills as batches arrive.
            this.Words = letterWords;

            Task.Factory.StartNew(() =>
                {
                    while (letterWords.Count < wordCount)
                    {
                        // Offset is rows loaded times RowSize: after a first batch of 40 rows of
                        // 3, the next request starts at word 120 and asks for another 120.
                        var words = this.wordServices.FetchRange(letterWords.Count * this.RowSize, ROWS_TO_GET * this.RowSize, letter);

                        var wordViewModels = new List<WordViewModel>();
                        var rows = new List<List<WordViewModel>>();
                        // Words are cut into rows of RowSize; 7 words with RowSize 3 give two full
                        // rows, and the seventh word is left for the partial-row step below.
                        foreach (var word in words)
                        {
                            wordViewModels.Add(new WordViewModel(word));
                            if (wordViewModels.Count == this.RowSize)
                            {
                                rows.Add(wordViewModels);
                                wordViewModels = new List<WordViewModel>();
                            }
                        }

                        // A leftover partial row is kept as the last row of the batch.
                        if (wordViewModels.Count != this.RowSize && wordViewModels.Count > 0)
                        {
                            rows.Add(wordViewModels);
                        }

                        // A letter (even this one again) was chosen while this page loaded; the
                        // stale rows are dropped and the loop ends.
                        if (this.Words != letterWords)
                        {
                            break;
                        }

                        // Rows are appended only after the whole batch is built and found to be
                        // current.
                        foreach (var row in rows)
                        {
                            letterWords.Add(row);
                        }
                    }
                });
        }

        public void Back()
        {
            this.Navigate(ViewModelFactory.GetViewModel<OptionsViewModel>());
        }

        public void ToggleWordSelection(WordViewModel wordViewModel)
        {
            // Null entries and entries without a word are ignored.
            if (wordViewModel != null && wordViewModel.Word != null)
            {
                // The stored flag and the view model both receive the negation of
                // Word.IsSelectedForUse as read before this call.
                this.wordServices.ToggleWordSelection(wordViewModel.Word.WordId, !wordViewModel.Word.IsSelectedForUse);
                wordViewModel.IsSelectedForUse = !wordViewModel.Word.IsSelectedForUse;
            }
        }

        public void EditWord(WordViewModel wordViewModel, RoutedEventArgs eventArgs)
        {                      
            // Marks the routed event handled so it stops bubbling to enclosing elements.
            eventArgs.Handled = true;     
            // The editor gets a fresh copy of the word from WordServices rather than the instance
            // shown in the list.
            var vm = ViewModelFactory.GetViewModel<EditWordViewModel>(evm => evm.Word = this.wordServices.GetWord(wordViewModel.Word.WordId));

            // Runs when the editor closes; if it saved, the word is reloaded, a message shown and
            // the matching entry in Words updated, and in every case the list is reloaded for the
            // word's first letter.
            vm.Deactivated += (o, e) =>
                {
                    if (vm.HasBeenSaved)
                    {
                        wordViewModel.Word = this.wordServices.GetWord(wordViewModel.Word.WordId);
                        this.ShowMessage(string.Format("'{0}' has been saved", wordViewModel.Word.Text));
                        this.Words.SelectMany(x => x).First(x => x.Word.WordId == wordViewModel.Word.WordId).Word = wordViewModel.Word;
                    }

                    this.SelectLetter(wordViewModel.Word.Text.First().ToString());
                };

            this.Navigate(vm, string.Empty, true);
        }

        public void RemoveWord(WordViewModel wordViewModel, RoutedEventArgs eventArgs)
        {
            eventArgs.Handled = true;

            this.DialogService.OpenConfirmationDialog(
                string.Empty, 
                TextResourceService.GetResourceString("RemoveWordConfirmation"),
                result =>
                    {
                        if (result)
                        {
                            // The message is built from the word's text before RemoveWord runs;
                            // the current letter is then reloaded so the rows no longer include
                            // it.
                            this.ShowMessage(string.Format("'{0}' has been removed", wordViewModel.Word.Text));
                            this.wordServices.RemoveWord(wordViewModel.Word);
                            this.SelectLetter(this.SelectedLetter);
                        }
                    });
        }

        public void AddWord()
        {            
            var vm = ViewModelFactory.GetViewModel<EditWordViewModel>();

            vm.Deactivated += (o, e) =>
                {
                    if (vm.HasBeenSaved)
                    {
                        // Only a saved new word reloads the list, at the letter the word begins
                        // with, so it appears even when another letter was showing.
                        this.SelectLetter(vm.Word.Text.First().ToString());

                        this.ShowMessage(string.Format("'{0}' has been added", vm.Word.Text));
                    }
                };

            this.Navigate(vm);
        }

        public override void KeyUp(Key key)
        {
            base.KeyUp(key);

            // Only keys whose name is a single letter select: Key.B gives "B", while Key.D5 ("D5")
            // and Key.Space are ignored.
            if (key.ToString().Length == 1 && char.IsLetter(key.ToString()[0]))
            {
                this.SelectLetter(key.ToString());
            }
        }

        private void LoadWords()
        {   
            // Shows letter A first; called from the constructor, so loading starts as soon as the
            // view model is built.
            this.SelectLetter("A");
        }

        private void ShowMessage(string message)
        {
            this.IsShowingMessage = true;
            this.Message = message;

            // Stopping the previous timer keeps an earlier message's tick from hiding a newer one
            // early: a second message shown 3 seconds after the first stays for its own full 4
            // seconds.
            if (this.messageTimer != null)
            {
                this.messageTimer.Stop();
            }

            this.messageTimer = new DispatcherTimer()
                {
                    Interval = TimeSpan.FromSeconds(4)
                };

            // Each timer stops itself on its first tick, so the message is hidden once.
            this.messageTimer.Tick += (o, e) =>
                {
                    this.messageTimer.Stop();
                    this.HideMessage();
                };

            this.messageTimer.Start();
        }

        private void HideMessage()
        {
            this.Message = string.Empty;
            this.IsShowingMessage = false;
        }
    }
}
