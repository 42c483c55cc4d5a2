/*
 * Plays a sung alphabet held in the SoundStoryboard resource and highlights each letter on screen
 * as it is sung. On load, the view adds one 10 ms Opacity animation per letter to that storyboard,
 * each starting at the letter's offset in Letters. When an animation ends, GoToLetter turns that
 * letter yellow and runs the shared expand animation on it. The Play, Pause and Stop buttons drive
 * the same storyboard and switch each other's enabled states. A GoToLetterMessage highlights a
 * letter at once and seeks the song to that letter's offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ZenleVik.Alphabet.Framework;
using ZenleVik.Shared.Framework;
using ZenleVik.Shared.Helpers;

namespace ZenleVik.Alphabet.Views
{
    public partial class SingStatView : View, Caliburn.Micro.IHandle<GoToLetterMessage>
    {
        /// <summary>
        /// A letter's index in this string is used as the index of its item in the grid. Replace
        /// inserts a space after U, which moves every later letter one slot on; if the resource
        /// holds A to Z in order, V sits at index 22, not 21.
        /// </summary>
        private string alphabet = TextResourceService.GetResourceString("AlphabetString").Replace("U", "U ");
        private const int rowLength = 7;
        private const int numberOfRows = 4;

        private TextBlock currentLetterTextBlock;
        private Storyboard soundStoryboard;
        private UniformGrid container;
        
        /// <summary>
        /// Offset from the start of the storyboard at which each letter's highlight fires; Handle
        /// also seeks to these. Keys are uppercase and are matched case-sensitively.
        /// </summary>
        private Dictionary<string, TimeSpan> Letters = new Dictionary<string, TimeSpan>
        {
            {"A", TimeSpan.FromSeconds(8.173) },
            {"B", TimeSpan.FromSeconds(8.690) },
            {"C", TimeSpan.FromSeconds(9.270) },
            {"D", TimeSpan.FromSeconds(9.740) },
            {"E", TimeSpan.FromSeconds(10.100) },
            {"F", TimeSpan.FromSeconds(10.500) },
            {"G", TimeSpan.FromSeconds(10.860) },
            {"H", TimeSpan.FromSeconds(12.050) },
            {"I", TimeSpan.FromSeconds(12.570) },
            {"J", TimeSpan.FromSeconds(13.200) },
            {"K", TimeSpan.FromSeconds(13.700) },
            {"L", TimeSpan.FromSeconds(14.200) },
            {"M", TimeSpan.FromSeconds(14.400) },
            {"N", TimeSpan.FromSeconds(14.600) },
            {"O", TimeSpan.FromSeconds(14.900) },
            {"P", TimeSpan.FromSeconds(15.100) },
            {"Q", TimeSpan.FromSeconds(16.070) },
            {"R", TimeSpan.FromSeconds(16.500) },
            {"S", TimeSpan.FromSeconds(17.000) },
            {"T", TimeSpan.FromSeconds(18.020) },
            {"U", TimeSpan.FromSeconds(18.700) },
            {"V", TimeSpan.FromSeconds(19.153) },
            {"W", TimeSpan.FromSeconds(20.160) },
            {"X", TimeSpan.FromSeconds(20.840) },
            {"Y", TimeSpan.FromSeconds(22.080) },
            {"Z", TimeSpan.FromSeconds(22.800) }
        };

        private int currentRowIndex = 1;

        public SingStatView()
        {
            InitializeComponent();
            Loaded += Sing_Loaded;

            // Registers this view with the event aggregator so that Handle runs for each published
            // GoToLetterMessage.
            IoC.GetInstance<Caliburn.Micro.IEventAggregator>().Subscribe(this);
        }

        private void Sing_Loaded(object sender, RoutedEventArgs e)
        {
            container = ControlHelper.GetItemsPanel(AlphabetItemsControl) as UniformGrid;

            soundStoryboard = FindResource("SoundStoryboard") as Storyboard;

            if (container == null)
            {
                throw new InvalidOperationException("Letter container cannot be found");
            }
            if (soundStoryboard == null)
            {
                throw new InvalidOperationException("Sound storyboard cannot be found");
            }

            foreach (var letter in Letters)
            {
                // The animation holds Opacity at 1 for 10 ms, so it makes no visible change and
                // serves only as a timer placed at the letter's offset inside the storyboard.
                var keyframeAnimation = new DoubleAnimation();
                Storyboard.SetTarget(keyframeAnimation, FindLetterControl(letter.Key));
                keyframeAnimation.BeginTime = letter.Value;
                keyframeAnimation.Duration = TimeSpan.FromSeconds(0.010);
                Storyboard.SetTargetProperty(keyframeAnimation, new PropertyPath(OpacityProperty));
                keyframeAnimation.From = 1;
                keyframeAnimation.To = 1;

                keyframeAnimation.CurrentTimeInvalidated += (o, e1) =>
                    {
                        // CurrentTimeInvalidated fires as the clock advances; the check on 1.0
                        // makes the highlight happen when the animation ends, not on intermediate
                        // ticks.
                        if (((AnimationClock)o).CurrentProgress == 1.0)
                        {
                            GoToLetter(letter.Key);
                        }
                    };

                soundStoryboard.Children.Add(keyframeAnimation);
            }

            // Passing true makes the storyboard controllable with this view as its owner, which
            // the later Pause, Resume, Seek and GetIsPaused calls need. Playback starts on load,
            // so Play is disabled.
            soundStoryboard.Begin(this, true);
            PlayButton.IsEnabled = false;
        }

        private void GoToLetter(string letter, System.Action onComplete = null)
        {
            // Null or whitespace input is rejected before letter[0] is read; strings longer than
            // one character and non-letters such as "-" are ignored.
            if (string.IsNullOrWhiteSpace(letter) || !char.IsLetter(letter[0]) || letter.Length != 1)
            {
                return;
            }

            var letterElement = FindLetterControl(letter);
            if (letterElement != null)
            {
                var letterPosition = letterElement.TransformToAncestor(container).Transform(new System.Windows.Point(0, 0));

                // Highlight and Expand run only when no onComplete is passed, and both callers
                // here pass none.
                if (onComplete == null)
                {
                    Highlight(letterElement);
                    Expand(letterElement);
                }
            }
        }

        private FrameworkElement FindLetterControl(string letter)
        {
            if (container.Children.Count > 0)
            {
                // Only the first character is used, upper-cased, so "b" finds the same item as
                // "B". A character missing from the alphabet string gives -1 and falls through to
                // null.
                var index = alphabet.IndexOf(letter.ToUpper()[0]);

                if (index >= 0 && index < container.Children.Count)
                {
                    var contentPresenter = container.Children[index] as ContentPresenter;

                    return contentPresenter.ContentTemplate.FindName("LetterContent", contentPresenter) as FrameworkElement;
                }
            }

            return null;
        }

        private void Expand(FrameworkElement element)
        {
            if (element == null)
            {
                return;
            }

            // The same ExpandAnimation resource is retargeted on each call, so every child
            // timeline points at the newest letter before the storyboard starts.
            var expandStoryboard = FindResource("ExpandAnimation") as Storyboard;

            foreach (Timeline timeline in expandStoryboard.Children)
            {
                Storyboard.SetTarget(timeline, element);
            }

            expandStoryboard.Begin();
        }

        /// <summary>
        /// Turns the new letter yellow and resets the previous one to white, so at most one letter
        /// is highlighted at a time; the same letter twice stays yellow.
        /// </summary>
        private void Highlight(FrameworkElement element)
        {
            var viewbox = element as Viewbox;
            if (viewbox == null || viewbox.Child == null)
            {
                return;
            }

            var textBlock = viewbox.Child as TextBlock;
            if (textBlock == null)
            {
                return;
            }

            textBlock.Foreground = Brushes.Yellow;
            if (currentLetterTextBlock != null && currentLetterTextBlock != textBlock)
            {
                currentLetterTextBlock.Foreground = Brushes.White;
            }

            currentLetterTextBlock = textBlock;
        }

        private void StopButton_Click(object sender, RoutedEventArgs e)
        {
            StopSong();
        }

        private void StopSong()
        {
            // Pausing and then seeking to zero leaves the storyboard paused at the start instead
            // of stopped, so a later Play takes the Resume branch and sings from the beginning.
            soundStoryboard.Pause(this);
            soundStoryboard.Seek(this, TimeSpan.Zero, TimeSeekOrigin.BeginTime);

            PlayButton.IsEnabled = true;
            PauseButton.IsEnabled = false;
            StopButton.IsEnabled = false;
        }

        private void PauseButton_Click(object sender, RoutedEventArgs e)
        {
            PauseSong();
        }

        private void PauseSong()
        {
            soundStoryboard.Pause(this);

            PlayButton.IsEnabled = true;
            PauseButton.IsEnabled = false;
            StopButton.IsEnabled = true;
        }

        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            PlaySong();
        }

        private void PlaySong()
        {
            // Resume covers both Pause and Stop, because StopSong also leaves the clock paused.
            // Begin runs only when the clock is Stopped, and if the song is already playing only
            // the buttons change.
            if (soundStoryboard.GetIsPaused(this))
            {
                soundStoryboard.Resume(this);
            }
            else if (soundStoryboard.GetCurrentState(this) == ClockState.Stopped)
            {
                soundStoryboard.Begin(this);
            }

            PlayButton.IsEnabled = false;
            PauseButton.IsEnabled = true;
            StopButton.IsEnabled = true;
        }

        /// <summary>
        /// When the song ends, it is rewound and paused at zero, the same as pressing Stop.
        /// </summary>
        private void SoundStoryboard_Completed(object sender, System.EventArgs e)
        {
            StopSong();
        }

        public void Handle(GoToLetterMessage message)
        {
            GoToLetter(message.Letter);

            if (Letters.ContainsKey(message.Letter))
            {
                // SeekAlignedToLastTick applies the seek at once instead of waiting for the next
                // tick. GoToLetter upper-cases the letter but this lookup does not, so a lowercase
                // letter is highlighted without moving the song.
                soundStoryboard.SeekAlignedToLastTick(this, Letters[message.Letter], TimeSeekOrigin.BeginTime);
            }
        }
    }
}
