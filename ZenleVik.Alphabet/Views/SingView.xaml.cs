/*
 * Plays the alphabet song and keeps the letter strip in step with it. On load it adds one short
 * animation per letter to the sound storyboard, timed by the Letters table, and each of these, as
 * it ends, highlights, enlarges and scrolls to its letter. The play, pause and stop buttons drive
 * that storyboard and set the three buttons' enabled states. A GoToLetterMessage pauses the song
 * and scrolls to the letter, then seeks the song to that letter's time and plays on. Letter
 * controls are found by the letter's position in the alphabet resource string, which is used as an
 * index into the items panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using ZenleVik.Alphabet.Framework;
using ZenleVik.Shared.CustomControls;
using ZenleVik.Shared.Framework;
using ZenleVik.Shared.Helpers;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using View = ZenleVik.Shared.Framework.View;
using IoC = ZenleVik.Shared.Framework.IoC;

namespace ZenleVik.Alphabet.Views
{
    /// <summary>
    /// Interaction logic for SingView.xaml
    /// </summary>
    public partial class SingView : View, IHandle<GoToLetterMessage>
    {
        /// <summary>
        /// The scroll storyboard now running, kept so that a new scroll can stop it first.
        /// </summary>
        private Storyboard currentStoryboard;
        /// <summary>
        /// The letter last turned yellow, so that Highlight can turn it back to white.
        /// </summary>
        private TextBlock currentLetterTextBlock;
        /// <summary>
        /// Controllable song storyboard taken from resources, which also holds the per-letter
        /// animations; it is set in Sing_Loaded.
        /// </summary>
        private Storyboard soundStoryboard;
        private SquareStackPanel container;

        private string alphabet = TextResourceService.GetResourceString("AlphabetString");

        /// <summary>
        /// Offset from the start of the sound storyboard at which each letter's animation begins.
        /// Handle also seeks to these offsets, so the keys are upper-case single letters, matching
        /// key names such as Key.C giving "C". Example: "C" fires at 9.27 s.
        /// </summary>
        private Dictionary<string, TimeSpan> Letters = new Dictionary<string, TimeSpan>()
        {
            {"A", TimeSpan.FromSeconds( 8.173)},
            {"B", TimeSpan.FromSeconds( 8.69)},
            {"C", TimeSpan.FromSeconds(9.27)},
            {"D", TimeSpan.FromSeconds(9.74)},
            {"E", TimeSpan.FromSeconds(10.1)},
            {"F", TimeSpan.FromSeconds(10.5)},
            {"G", TimeSpan.FromSeconds(10.86)},
            {"H", TimeSpan.FromSeconds(12.05)},
            {"I", TimeSpan.FromSeconds(12.57)},
            {"J", TimeSpan.FromSeconds(13.2)},
            {"K", TimeSpan.FromSeconds(13.7)},
            {"L", TimeSpan.FromSeconds(14.2)},
            {"M", TimeSpan.FromSeconds(14.4)},
            {"N", TimeSpan.FromSeconds(14.6)},
            {"O", TimeSpan.FromSeconds(14.9)},
            {"P", TimeSpan.FromSeconds(15.1)},
            {"Q", TimeSpan.FromSeconds(16.07)},
            {"R", TimeSpan.FromSeconds(16.7)},
            {"S", TimeSpan.FromSeconds(17.193)},
            {"T", TimeSpan.FromSeconds(18.02)},
            {"U", TimeSpan.FromSeconds(18.7)},
            {"V", TimeSpan.FromSeconds(19.153)},
            {"W", TimeSpan.FromSeconds(20.16)},
            {"X", TimeSpan.FromSeconds(20.84)},
            {"Y", TimeSpan.FromSeconds(22.08)},
            {"Z", TimeSpan.FromSeconds(22.8)}
        };
        
        public SingView()
        {
            InitializeComponent();
            Loaded += Sing_Loaded;
            // Subscribes so that Handle receives GoToLetterMessage, such as those
            // SingStatViewModel publishes on key-up.
            IoC.GetInstance<IEventAggregator>(null).Subscribe(this);
        }

        private void Sing_Loaded(object sender, RoutedEventArgs e)
        {
            // The panel must be found before the loop below, because FindLetterControl reads its
            // children.
            container = ControlHelper.GetItemsPanel(AlphabetItemsControl) as SquareStackPanel;

            soundStoryboard = FindResource("SoundStoryboard") as Storyboard;

            if (container == null)
                throw new InvalidOperationException("Letter container cannot be found");

            if (soundStoryboard == null)
                throw new InvalidOperationException("Sound storyboard cannot be found");

            foreach(var letter in Letters)
            {
                // The animation holds opacity at 1, so it changes nothing visible and serves only
                // as a timer. Example: for "C" it begins at 9.27 s and ends 0.01 s later; its
                // clock progress reaches 1, and GoToLetter("C") runs with no callback,
                // highlighting the letter and scrolling to it.
                var animation = new DoubleAnimation();
                Storyboard.SetTarget(animation, FindLetterControl(letter.Key));
                animation.BeginTime = letter.Value;
                animation.Duration = TimeSpan.FromSeconds(0.01);
                Storyboard.SetTargetProperty(animation, new PropertyPath(OpacityProperty));
                animation.From = 1;
                animation.To = 1;
                animation.CurrentTimeInvalidated += (o1, e1) =>
                {
                    if (((Clock)o1).CurrentProgress == 1)
                    {
                        GoToLetter(letter.Key);
                    }
                };

                soundStoryboard.Children.Add(animation);
            }

            // Begun as controllable, which the later Pause, Resume, Seek and GetIsPaused calls
            // with this as the containing object need. The song starts at once, so Play starts
            // disabled.
            soundStoryboard.Begin(this, true);

            PlayButton.IsEnabled = false;
        }

        /// <summary>
        /// Animates the scroller's CurrentHorizontalOffsetProperty from the current offset to x
        /// over one second, easing off in the last fifth. Any scroll still running is stopped
        /// first, so only the latest target is pursued, and the callback runs from the storyboard's
        /// Completed event.
        /// </summary>
        private void ScrollToPosition(double x, double y, Action onComplete = null)
        {
            if (currentStoryboard != null)
            {
                currentStoryboard.Stop();
            }

            var da = new DoubleAnimation()
            {
                From = Scroller.HorizontalOffset,
                To = x,
                DecelerationRatio = 0.2,
                Duration = new Duration(TimeSpan.FromMilliseconds(1000))
            };

            currentStoryboard = new Storyboard();
            currentStoryboard.Children.Add(da);
            Storyboard.SetTarget(da, Scroller);
            Storyboard.SetTargetProperty(da, new PropertyPath(AniScrollViewer.CurrentHorizontalOffsetProperty));

            currentStoryboard.Completed += (o, e) =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            };

            currentStoryboard.Begin();
        }

        /// <summary>
        /// Rejects anything but one letter, such as "Space" or "D1" from a key name. With
        /// onComplete set, it only scrolls and then calls back (at once when the letter is rejected
        /// or not found). Without it, it also highlights and enlarges the letter at once.
        /// </summary>
        private void GoToLetter(string letter, Action onComplete = null)
        {
            if (string.IsNullOrWhiteSpace(letter)
                || !char.IsLetter(letter[0])
                || letter.Length != 1)
            {
                // A rejected letter still calls back, so a paused song resumes.
                if (onComplete != null)
                    onComplete();
                return;
            }

            var element = FindLetterControl(letter);
            if (element != null)
            {
                // The letter's top-left corner in panel coordinates; its X is the scroll target.
                var letterPosition = element.TransformToAncestor(container).Transform(new Point(0, 0));

                Action scrollComplete = null;

                // With a callback, as from Handle, the letter is only scrolled to, and the
                // callback runs when the scroll ends. Without one, as from the song timer or
                // StopSong, the letter is highlighted and expanded at once and the scroll follows.
                if (onComplete != null)
                {
                    scrollComplete = () =>
                    {
                        if (onComplete != null)
                        {
                            onComplete();
                        }
                    };
                }
                else
                {
                    Highlight(element);
                    Expand(element);
                }

                ScrollToPosition(letterPosition.X, letterPosition.Y, scrollComplete);
            }
            else if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Upper-cases the letter, finds its index in the alphabet resource string and uses that
        /// index into the panel's children, each a ContentPresenter whose template holds the
        /// element named LetterContent. Returns null when the panel is empty or when the letter is
        /// absent or beyond the children count.
        /// </summary>
        private FrameworkElement FindLetterControl(string letter)
        {
            var letterControl = (FrameworkElement)null;

            if (container.Children.Count > 0)
            {
                var letterIndex = alphabet.IndexOf(letter.ToUpper()[0]);

                if (letterIndex >= 0 && letterIndex < container.Children.Count)
                {
                    var cp = container.Children[letterIndex] as ContentPresenter;

                    letterControl = cp.ContentTemplate.FindName("LetterContent", cp) as FrameworkElement;
                }
            }

            return letterControl;
        }

        private void Expand(FrameworkElement element)
        {
            if (element == null)
                return;

            // The ExpandAnimation resource is retargeted to this element on every call before it
            // begins.
            var storyboard = FindResource("ExpandAnimation") as Storyboard;

            foreach (var storyboardChild in storyboard.Children)
            {
                Storyboard.SetTarget(storyboardChild, element);
            }

            storyboard.Begin();
        }

        /// <summary>
        /// Turns the new letter yellow and the previous one white. The same letter twice stays
        /// yellow because the previous one is only reset when it is another letter.
        /// </summary>
        private void Highlight(FrameworkElement element)
        {
            // Only a Viewbox wrapping a TextBlock is recoloured; anything else is ignored.
            var lc = element as Viewbox;

            if (lc == null || lc.Child == null)
                return;

            var tb = lc.Child as TextBlock;

            if (tb == null)
                return;

            tb.Foreground = Brushes.Yellow;

            if (currentLetterTextBlock != null && currentLetterTextBlock != tb)
            {
                currentLetterTextBlock.Foreground = Brushes.White;
            }

            currentLetterTextBlock = tb;
        }
    
        private void StopButton_Click(object sender, RoutedEventArgs e)
        {
            StopSong();
        }

        /// <summary>
        /// Pauses and seeks to zero rather than stopping, so the storyboard stays paused and
        /// PlaySong resumes it from the start. The strip returns to A.
        /// </summary>
        private void StopSong()
        {
            soundStoryboard.Pause(this);
            soundStoryboard.Seek(this, TimeSpan.Zero, TimeSeekOrigin.BeginTime);
            GoToLetter("A");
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

        /// <summary>
        /// A paused song resumes where it was and a stopped one begins again. One already running
        /// is left alone, and only the buttons change.
        /// </summary>
        private void PlaySong()
        {
            if (soundStoryboard.GetIsPaused(this))
            {
                soundStoryboard.Resume(this);
            }
            else
            {
                if (soundStoryboard.GetCurrentState(this) == ClockState.Stopped)
                {
                    soundStoryboard.Begin(this);
                }
            }

            PlayButton.IsEnabled = false;
            PauseButton.IsEnabled = true;
            StopButton.IsEnabled = true;
        }

        /// <summary>
        /// At the end of the song the view resets as the Stop button does.
        /// </summary>
        private void SoundStoryboard_Completed(object sender, EventArgs e)
        {
            StopSong();
        }


        /// <summary>
        /// Pauses first, then scrolls. Once the scroll ends, it seeks to the letter's offset when
        /// Letters has it and plays, so a key that is not a letter still resumes from the paused
        /// point. Example: "M" scrolls to M, seeks to 14.4 s and plays on.
        /// </summary>
        public void Handle(GoToLetterMessage message)
        {
            var afterPause = new Action(() =>
            {
                if (soundStoryboard != null && Letters.ContainsKey(message.Letter))
                {
                    soundStoryboard.SeekAlignedToLastTick(this, Letters[message.Letter], TimeSeekOrigin.BeginTime);
                }

                PlaySong();
            });

            PauseSong();

            GoToLetter(message.Letter, afterPause);
        }
    }
}
