/*
 * Runs a letter-popping game for one word. Each letter becomes a coloured balloon, laid out in a
 * row over a faint copy of itself, and after two seconds every balloon drifts to random points on
 * the canvas. The spoken word and a prompt for the current letter play first. Clicking the balloon
 * whose letter matches pops it with the close animation, lights up its base and advances the
 * prompt. When no balloons remain, the bases sway and applause plays; three seconds later the
 * canvas is cleared, Completed fires, a completion video plays, the view model fetches a new word
 * and, once the video ends, a dialog offers another round. If nobody clicks for the configured
 * number of seconds, an inactivity timer pops all remaining balloons one by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ZenleVik.Alphabet.Domain;
using ZenleVik.Shared.Sound;
using ZenleVik.Alphabet.Helpers;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet.Views
{
    /// <summary>
    /// Interaction logic for GameReinforcementUserControl.xaml
    /// </summary>
    public partial class GameReinforcementUserControl : UserControl
    {
        public static readonly DependencyProperty BalloonGameWordProperty =
            DependencyProperty.Register("BalloonGameWord", typeof(Word), typeof(GameReinforcementUserControl), new UIPropertyMetadata(null));

        /// <summary>
        /// Word being spelled. StartGame and the letter helpers read its Text and Sound without
        /// null checks, so it must be set before the control loads.
        /// </summary>
        public Word BalloonGameWord
        {
            get { return (Word)GetValue(BalloonGameWordProperty); }
            set { SetValue(BalloonGameWordProperty, value); }
        }

        public static readonly DependencyProperty InactivityBeforeTimeoutProperty =
            DependencyProperty.Register("InactivityBeforeTimeout", typeof(int), typeof(GameReinforcementUserControl), new UIPropertyMetadata(40));

        /// <summary>
        /// Seconds without a click before the remaining balloons are popped automatically; the
        /// default is 40.
        /// </summary>
        public int InactivityBeforeTimeout
        {
            get { return (int)GetValue(InactivityBeforeTimeoutProperty); }
            set { SetValue(InactivityBeforeTimeoutProperty, value); }
        }

        public static readonly DependencyProperty CompletionVideoUrlProperty =
            DependencyProperty.Register("CompletionVideoUrl", typeof(string), typeof(GameReinforcementUserControl), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Turned into a URI that accepts relative or absolute paths when the game finishes.
        /// </summary>
        public string CompletionVideoUrl
        {
            get { return (string)GetValue(CompletionVideoUrlProperty); }
            set { SetValue(CompletionVideoUrlProperty, value); }
        }

        public static readonly DependencyProperty BalloonSpeedProperty =
            DependencyProperty.Register("BalloonSpeed", typeof(int), typeof(GameReinforcementUserControl), new UIPropertyMetadata(6));

        /// <summary>
        /// Exclusive upper bound on the random extra seconds of each flight: with the default 6, a
        /// flight lasts 2 to 7 whole seconds.
        /// </summary>
        public int BalloonSpeed
        {
            get { return (int)GetValue(BalloonSpeedProperty); }
            set { SetValue(BalloonSpeedProperty, value); }
        }

        public event EventHandler Completed;

        protected void OnCompleted()
        {
            if (Completed != null)
            {
                Completed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Shared pop storyboard from resources. Its Completed handler removes the balloon reached
        /// through currentAnimationContainer.
        /// </summary>
        Storyboard closeAnimation;
        /// <summary>
        /// Template Grid of the balloon last popped by a click, read when the close animation
        /// completes.
        /// </summary>
        FrameworkElement currentAnimationContainer;
        IGSSoundPlayer soundPlayer = new GSSoundPlayer();
        private DispatcherTimer InactivityTimer;
        /// <summary>
        /// Gap in pixels between neighbouring letter slots.
        /// </summary>
        private double margin = 3;
        /// <summary>
        /// Index into the word of the letter the player must click next. It advances after each pop
        /// sound and resets to 0 when a round ends.
        /// </summary>
        private int currentLetterIndex = 0;
        public string CurrentLetter
        {
            get
            {
                // Past the last letter this yields an empty string, which no balloon's content
                // matches, so further clicks do nothing.
                if (BalloonGameWord != null && BalloonGameWord.Text.Length > currentLetterIndex)
                {
                    return BalloonGameWord.Text[currentLetterIndex].ToString().ToUpper();
                }
                return string.Empty;
            }
        }

        Random random = new Random();
        Random randomDuration = new Random();

        /// <summary>
        /// Balloon colours, picked by letter position and wrapping after 11 entries.
        /// </summary>
        Color[] colors = new Color[] { Colors.Blue, Colors.Yellow, Colors.Green, Colors.Red, Colors.PowderBlue, Colors.Brown, Colors.Chartreuse, Colors.BurlyWood, Colors.Maroon, Colors.Aqua, Colors.DarkCyan };
        /// <summary>
        /// Clickable balloons, each mapped to its letter index; that index also locates its base in
        /// _shapeBases. The game ends when this dictionary empties.
        /// </summary>
        Dictionary<FrameworkElement, int> _shapes = new Dictionary<FrameworkElement, int>();
        /// <summary>
        /// Faint copies that stay in place as the word's outline and are shown at full opacity as
        /// matching balloons are removed.
        /// </summary>
        List<FrameworkElement> _shapeBases = new List<FrameworkElement>();
        /// <summary>
        /// Reused for the two-second start delay and the three-second end delay.
        /// </summary>
        DispatcherTimer DelayTimer = new DispatcherTimer();
        DispatcherTimer RemoveShapesDelayTimer = new DispatcherTimer();

        public GameReinforcementUserControl()
        {
            InitializeComponent();
            this.Loaded += GameReinforcementUserControl_Loaded;
            this.Unloaded += GameReinforcementUserControl_Unloaded;
            this.VideoPlayer.MediaEnded += VideoPlayer_MediaEnded;
        }

        void VideoPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            VideoPlayer.Visibility = Visibility.Hidden;
            // By now FinishGame has already asked the view model for a new word, so answering yes
            // starts a fresh round with it. The DataContext must be a BalloonGameViewModel, or the
            // cast in the callback throws.
            IoC.GetInstance<IDialogService>(null).OpenConfirmationDialog(string.Empty, TextResourceService.GetResourceString("PlayAgain"), (result) =>
                {
                    if (result)
                    {
                        StartGame();
                    }
                    else
                    {
                        ((ViewModels.BalloonGameViewModel)DataContext).Finish();
                    }
                });
        }

        void GameReinforcementUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stops the timers and sound so nothing keeps firing for a control that is no longer
            // shown.
            DelayTimer.Stop();
            InactivityTimer.Stop();
            RemoveShapesDelayTimer.Stop();
            soundPlayer.Stop();
        }

        void GameReinforcementUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The pop storyboard is required, because clicks cannot remove balloons without it, so
            // loading fails with an exception if it is missing.
            closeAnimation = this.TryFindResource("CloseAnimation") as Storyboard;

            if (closeAnimation == null)
            {
                throw new InvalidOperationException("Can't display game");
            }

            closeAnimation.Completed += closeAnimation_Completed;

            StartGame();
        }

        /// <summary>
        /// Order matters: shapes must exist before they are positioned and wired to clicks.
        /// Positioning reads ActualWidth and ActualHeight, so this runs after the control has
        /// loaded.
        /// </summary>
        void StartGame()
        {
            CreateShapes();

            PositionShapes();

            AddHandlers();

            // Speaks the word, then prompts for the first letter once it finishes.
            soundPlayer.QueueSound(BalloonGameWord.Sound.SoundData, BalloonGameWord.Sound.SoundType).Play(() =>
                {
                    PlayClickOnSound(0);
                });

            // Stops any pending delay before replacing the timer, so an old tick cannot fire into
            // the new round.
            DelayTimer.Stop();

            DelayTimer = new DispatcherTimer();
            DelayTimer.Interval = TimeSpan.FromSeconds(2);
            // Balloons stay lined up for two seconds so the word can be read before they start
            // flying.
            DelayTimer.Tick += (o2, e2) =>
            {
                DelayTimer.Stop();

                AnimateAll();
            };
            DelayTimer.Start();

            SetInactivityTimer();
        }

        void PlayClickOnSound(int letterIndex)
        {
            // Guards the call made after the last pop, when the index has moved past the end of
            // the word.
            if (letterIndex < BalloonGameWord.Text.Length)
            {
                // Plays the click prompt, then the letter's sound, looked up by its upper-case
                // form.
                soundPlayer.QueueSound(SoundConstants.ClickOn).QueueSound(SoundConstants.Letters[BalloonGameWord.Text[letterIndex].ToString().ToUpper()]).Play(null);
            }
        }

        void RemoveAllShapes(bool playSound = true, double delay = .3)
        {
            // Copies the keys because RemoveShape deletes entries from _shapes while removal
            // proceeds.
            List<FrameworkElement> shapesToRemove = new List<FrameworkElement>();
            foreach (var shape in _shapes.Keys)
            {
                shapesToRemove.Add(shape);
            }
            this.RemoveShapesDelayTimer = new DispatcherTimer();
            RemoveShapesDelayTimer.Interval = TimeSpan.FromSeconds(delay);
            // Removes one balloon per tick, so with the default 0.3 s a five-letter word empties
            // in about 1.5 s; the final removal triggers FinishGame through RemoveShape.
            RemoveShapesDelayTimer.Tick += (o, e) =>
            {
                if (shapesToRemove.Count > 0)
                {
                    RemoveShape(shapesToRemove[0], playSound);
                    shapesToRemove.RemoveAt(0);
                    RemoveShapesDelayTimer.Start();
                }
                else
                {
                    ((DispatcherTimer)o).Stop();
                }
            };
            RemoveShapesDelayTimer.Start();
        }

        void closeAnimation_Completed(object sender, EventArgs e)
        {
            // The click handler animated the template Grid, so its visual parent is taken as the
            // balloon to remove.
            var balloon = VisualTreeHelper.GetParent(currentAnimationContainer) as FrameworkElement;

            RemoveShape(balloon);
        }

        void RemoveShape(FrameworkElement shapeToRemove, bool playSound = true)
        {
            shapeToRemove.Visibility = Visibility.Hidden;
            int index = 0;
            var letterCircle = shapeToRemove as ContentControl;
            FrameworkElement shapeInCollection = null;
            if (letterCircle != null)
            {
                // Looks the balloon up by its letter, ignoring case. With a repeated letter, as in
                // "ANNA", the first matching entry in _shapes is removed, and the revealed base is
                // that entry's.
                shapeInCollection = this._shapes.FirstOrDefault(x => x.Key is ContentControl && ((ContentControl)x.Key).Content.ToString().Equals(letterCircle.Content.ToString(), StringComparison.InvariantCultureIgnoreCase)).Key;
            }
            if (shapeInCollection == null)
            {
                shapeInCollection = shapeToRemove;
            }
            // A balloon that was already removed is not found, so removing it again neither
            // reveals a base nor ends the game a second time.
            if (_shapes.TryGetValue(shapeInCollection, out index))
            {
                _shapes.Remove(shapeInCollection);

                // Lights up the base at the same letter index; for example, index 2 reveals the
                // third letter of the word.
                _shapeBases[index].Opacity = 1;

                if (_shapes.Count == 0)
                {
                    FinishGame();
                }
            }
        }

        void FinishGame()
        {
            InactivityTimer.Stop();

            // Needs a CompletedAnimation resource whose first child is a DoubleAnimation.
            var storyBoard = this.TryFindResource("CompletedAnimation") as Storyboard;

            soundPlayer.QueueSound(SoundConstants.Clapping).Play(null);

            Random random = new Random();
            foreach (var balloonBase in _shapeBases)
            {
                // Sets a sway range from ±5 to ±19 before starting the storyboard on each base's
                // template Grid.
                int speedValue = random.Next(15) + 5;
                var doubleAnimation = storyBoard.Children[0] as DoubleAnimation;
                doubleAnimation.To = speedValue;
                doubleAnimation.From = -speedValue;

                var content = VisualTreeHelper.GetChild(balloonBase, 0) as Grid;

                storyBoard.Begin(content);
            }

            // Leaves three seconds for the applause and sway before the round is torn down.
            DelayTimer.Interval = TimeSpan.FromSeconds(3);
            DelayTimer.Tick += (o, e) =>
            {
                // Sound stops before Completed is raised. The collections, canvas and letter index
                // are then reset so StartGame can rebuild from the new word.
                soundPlayer.Stop();

                OnCompleted();

                _shapeBases.Clear();
                _shapes.Clear();
                BaseCanvas.Children.Clear();

                currentLetterIndex = 0;

                this.VideoPlayer.Source = new Uri(CompletionVideoUrl, UriKind.RelativeOrAbsolute);
                this.VideoPlayer.Visibility = Visibility.Visible;
                this.VideoPlayer.Play();
                
                ((ViewModels.BalloonGameViewModel)DataContext).GetNewWord();
            };
            DelayTimer.Start();
        }

        void CreateShapes()
        {
            // Creates one balloon and one base per character, both keyed by the same index i; this
            // ties the values in _shapes to positions in _shapeBases.
            for (int i = 0; i < BalloonGameWord.Text.Length; i++)
            {
                var shape = CreateShape(i);
                BaseCanvas.Children.Add(shape);
                _shapes.Add(shape, i);

                var shapeBase = CreateShapeBase(i);
                BaseCanvas.Children.Add(shapeBase);
                _shapeBases.Add(shapeBase);
            }
        }

        ContentControl CreateShape(int i)
        {
            // Content is the raw character; comparisons elsewhere upper-case it.
            return new ContentControl()
            {
                Style = this.TryFindResource("EllipseStyle1") as Style,
                Content = BalloonGameWord.Text[i],
                Background = new SolidColorBrush(GetColor(i)),
            };
        }

        /// <summary>
        /// Same look as the balloon at 20% opacity, and no click handler is ever attached to it.
        /// </summary>
        FrameworkElement CreateShapeBase(int i)
        {
            var control = CreateShape(i);
            control.Opacity = .2;
            return control;
        }

        Color GetColor(int i)
        {
            // Colour cycles by index; for example, position 12 gets colors[12 % 11] = colors[1],
            // Yellow.
            return colors[i % colors.Length];
        }

        void PositionShapes()
        {

            // Widest slot that fits the whole word: an 800-pixel canvas and a 4-letter word give
            // (800 - 4*3)/4 = 197.
            var shapeWidth = ((BaseCanvas.ActualWidth - BalloonGameWord.Text.Length * margin) / BalloonGameWord.Text.Length);


            double totalWidth = 0;
            foreach (var shape in _shapes.Keys)
            {
                // Only shrinks balloons; smaller ones keep their style size. Width and height are
                // set alike so balloons stay round.
                if (shape.Width > shapeWidth)
                {
                    shape.Width = shapeWidth;
                    shape.Height = shapeWidth;
                }
                // For 4 balloons 150 wide, totalWidth is 4*(150+3) = 612, so on an 800-pixel
                // canvas the row starts at 400 - 306 = 94.
                totalWidth += shape.Width + margin;
            }

            double xVal = ((BaseCanvas.ActualWidth / 2) - (totalWidth / 2));
            // Vertical centre of the canvas; each shape is raised by half its height so that it is
            // centred on this line.
            double yVal = (BaseCanvas.ActualHeight / 2);

            foreach (var balloon in _shapes)
            {
                var shape = balloon.Key;
                var shapeBase = _shapeBases[balloon.Value];

                shapeBase.Width = shape.Width;
                shapeBase.Height = shape.Height;
                // Bases sit below balloons (z-index 0 against 10), so a balloon resting on its
                // slot covers its base and receives the clicks.
                Panel.SetZIndex(shapeBase, 0);

                Canvas.SetLeft(shapeBase, xVal);
                Canvas.SetTop(shapeBase, yVal - shape.Height / 2);

                Canvas.SetLeft(shape, xVal);
                Canvas.SetTop(shape, yVal - shape.Height / 2);
                Panel.SetZIndex(shape, 10);

                xVal += shape.Width + margin;
            }
        }

        void AddHandlers()
        {
            foreach (var x in _shapes.Keys)
            {
                x.MouseLeftButtonDown += Balloon_MouseLeftButtonDown;
            }
        }

        void Balloon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any click, even a wrong one or one ignored below, restarts the inactivity countdown.
            ResetInactivityTimer();

            // Ignores clicks while a prompt or pop sound plays, so the player cannot act before
            // the next letter is announced.
            if (soundPlayer.IsPlaying)
                return;

            var balloon = sender as ContentControl;

            if (balloon != null)
            {
                // Only the balloon for the current letter reacts.
                if (balloon.Content.ToString().ToUpper() == CurrentLetter)
                {
                    if (closeAnimation != null)
                    {
                        // Animates the template's root Grid; closeAnimation_Completed later climbs
                        // from it back to the balloon.
                        var content = VisualTreeHelper.GetChild((FrameworkElement)sender, 0) as Grid;
                        this.currentAnimationContainer = content;

                        closeAnimation.Begin(content);
                    }

                    // The index advances only after the pop sound ends, and the next letter is
                    // then announced.
                    Action next = () =>
                        {
                            currentLetterIndex++;

                            PlayClickOnSound(currentLetterIndex);
                        };

                    soundPlayer.QueueSound(SoundConstants.BottlePop).Play(next);
                }
            }
        }

        void SetInactivityTimer()
        {
            this.InactivityTimer = new DispatcherTimer();
            // A new DispatcherTimer's interval is zero, so this sets the interval to
            // InactivityBeforeTimeout seconds.
            this.InactivityTimer.Interval = this.InactivityTimer.Interval + TimeSpan.FromSeconds(InactivityBeforeTimeout);
            // The timer keeps running after a tick; FinishGame stops it once the last balloon is
            // gone.
            this.InactivityTimer.Tick += (o, e) =>
                {
                    if (closeAnimation != null)
                    {
                        RemoveAllShapes();
                    }
                };
            this.InactivityTimer.Start();
        }

        void ResetInactivityTimer()
        {
            // Stopping and then starting restarts the countdown from its full interval.
            this.InactivityTimer.Stop();
            this.InactivityTimer.Start();
        }

        void AnimateAll()
        {
            foreach (var x in _shapes.Keys)
            {
                Animate(x);
            }
        }

        void Animate(FrameworkElement elementToAnimate)
        {
            // Next(BalloonSpeed) returns 0 to BalloonSpeed - 1, so flights last 2 to BalloonSpeed
            // + 1 whole seconds.
            int duration = randomDuration.Next(BalloonSpeed) + 2;
            DoubleAnimationUsingPath animationX = new DoubleAnimationUsingPath();
            animationX.Duration = new Duration(new TimeSpan(0, 0, duration));
            animationX.Source = PathAnimationSource.X;
            DoubleAnimationUsingPath animationY = new DoubleAnimationUsingPath();
            animationY.Duration = new Duration(new TimeSpan(0, 0, duration));
            animationY.Source = PathAnimationSource.Y;

            PathGeometry Curve = new PathGeometry();
            PathFigure pthFigure = new PathFigure();
            // The flight starts where the element currently is, so each new flight continues from
            // where the last one stopped.
            int left = (int)Canvas.GetLeft(elementToAnimate);
            int top = (int)Canvas.GetTop(elementToAnimate);

            pthFigure.StartPoint = new Point(left, top);
            pthFigure.IsClosed = false;

            var line = new LineSegment();

            // Canvas 800 and width 150 give Next(650) + 75, so the target Left is 75 to 724.
            // Random.Next throws if the element is wider than the canvas.
            int randomLeft = random.Next((int)BaseCanvas.ActualWidth - (int)elementToAnimate.Width) + (int)(elementToAnimate.Width / 2);
            int randomTop = random.Next((int)BaseCanvas.ActualHeight - (int)elementToAnimate.Height) + (int)(elementToAnimate.Height / 2);

            line.Point = new Point(randomLeft, randomTop);

            pthFigure.Segments.Add(line);

            Curve.Figures.Add(pthFigure);

            // Both animations follow the same straight-line path, one taking its X and the other
            // its Y, so Canvas.Left and Canvas.Top move together.
            animationX.PathGeometry = Curve;
            animationY.PathGeometry = Curve;


            Storyboard.SetTargetProperty(animationX, new PropertyPath(Canvas.LeftProperty));
            Storyboard.SetTargetProperty(animationY, new PropertyPath(Canvas.TopProperty));

            Storyboard pathAnimationStoryboard = new Storyboard();
            pathAnimationStoryboard.Children.Add(animationX);
            pathAnimationStoryboard.Children.Add(animationY);
            // Each finished flight starts another, so balloons keep moving until they are removed:
            // popped (hidden) or cleared from the canvas.
            pathAnimationStoryboard.Completed += (o, e) =>
            {
                if (elementToAnimate.Visibility == Visibility.Visible && BaseCanvas.Children.Contains(elementToAnimate))
                {
                    Animate(elementToAnimate);
                }
            };
            // Begins as controllable on the element itself, so the storyboard targets that
            // element's Canvas.Left and Canvas.Top.
            pathAnimationStoryboard.Begin(elementToAnimate, true);
        }

        void MainWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Starts a new flight for every balloon still in _shapes.
            AnimateAll();
        }
    }
}
