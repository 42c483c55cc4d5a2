/*
 * Drives a WPF scene in which a letter's storyboard runs forward, a video plays and the storyboard
 * then runs back, all in response to messages from the event aggregator. A
 * PlaySceneVideoAnimationMessage starts the letter's storyboard. Storyboard_Completed alternates
 * on the animationComplete flag: after the forward run it shows the video container and publishes
 * SetupVideoMessage. After the reverse run it highlights the stored hidden letters again and
 * publishes SceneVideoAnimationCompleteMessage. PlayVideoMessage plays the video and, when the
 * video ends, starts the reverse run.
 */
namespace ZenleVik.Alphabet.Views
{
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using System.Windows.Media.Animation;
  using Caliburn.Micro;
  using Framework;
  using Shared.Framework;
  using ViewModels;

  public partial class SceneView : Shared.Framework.View, IHandle<PlaySceneVideoAnimationMessage>, IHandle<ShowVideoTextMessage>, IHandle<PlayVideoMessage>, IHandle<HideSomeLettersMessage>
  {
    private Storyboard currentStoryboard;
    /// <summary>
    /// Fill of the clicked letter's Expand path, copied onto the video container's background once
    /// the forward animation finishes.
    /// </summary>
    private Brush currentBrush;
    private Storyboard highlightLetter;
    private IEventAggregator eventAggregator;
    /// <summary>
    /// False means the next completion ends a forward run; true means it ends the reverse run after
    /// the video.
    /// </summary>
    private bool animationComplete;
    /// <summary>
    /// Kept so the highlight can be applied again after the reverse animation.
    /// </summary>
    private List<string> hiddenLetters;

    public SceneView()
    {
      this.InitializeComponent();

      this.eventAggregator = Shared.Framework.IoC.GetInstance<IEventAggregator>(null);
      this.eventAggregator.Subscribe(this);

      this.Loaded += SceneView_Loaded;
    }

    private void SceneView_Loaded(object sender, RoutedEventArgs e)
    {
      // If the resource is missing this stays null and every highlight step is skipped.
      this.highlightLetter = this.TryFindResource("HighlightLetter") as Storyboard;
    }

    public void Handle(PlaySceneVideoAnimationMessage message)
    {
      if (message != null)
      {
        // For letter "A" the storyboard key is "A_Click" and the brush comes from the element
        // "ExpandA".
        var itemKey = message.Letter + "_Click";
        var resource = this.TryFindResource(itemKey);
        // The brush is read before the storyboard check, so each letter needs an Expand path even
        // when it has no storyboard.
        this.currentBrush = ((System.Windows.Shapes.Path)this.FindName("Expand" + message.Letter)).Fill;
        if (resource != null && resource is Storyboard)
        {
          this.currentStoryboard = (Storyboard)resource;
          this.currentStoryboard.AutoReverse = false;
          // Stop returns animated properties to their base values when the run ends; Begin with
          // true makes the storyboard controllable so the later Remove and Seek calls work.
          this.currentStoryboard.FillBehavior = FillBehavior.Stop;
          this.currentStoryboard.Begin(this, true);
        }
      }
    }

    private void Storyboard_Completed(object sender, EventArgs e)
    {
      if (this.animationComplete)
      {
        this.animationComplete = false;

        if (this.highlightLetter != null && this.hiddenLetters != null)
        {
          foreach (var letter in this.hiddenLetters)
          {
            // For letter "B", child 0 targets "Path_B" and child 1 targets "B".
            Storyboard.SetTargetName(this.highlightLetter.Children[0], "Path_" + letter);
            Storyboard.SetTargetName(this.highlightLetter.Children[1], letter);
            this.highlightLetter.Begin();
            this.highlightLetter.Remove();
          }
        }

        this.eventAggregator.Publish(new SceneVideoAnimationCompleteMessage());
      }
      else
      {
        this.VideoContainer.Visibility = Visibility.Visible;
        this.VideoPlayer.Visibility = Visibility.Hidden;
        this.VideoContainer.Background = this.currentBrush;
        this.animationComplete = true;
        this.eventAggregator.Publish(new SetupVideoMessage());
      }
    }

    public void Handle(ShowVideoTextMessage message)
    {
      if (message != null)
      {
        // MediaElement only obeys Stop and Play calls when LoadedBehavior is Manual.
        this.VideoPlayer.LoadedBehavior = MediaState.Manual;
        this.VideoPlayer.Stop();
        this.Letter.Text = message.Letter;
        this.Word.Text = message.WordText;
      }
    }

    public void Handle(PlayVideoMessage message)
    {
      this.VideoPlayer.Source = new Uri(message.VideoFilename, UriKind.Relative);
      RoutedEventHandler mediaEnded = null;
      mediaEnded = (o, e1) =>
        {
          // Each handler removes itself, so a video's end runs the reverse animation only once.
          this.VideoPlayer.MediaEnded -= mediaEnded;
          this.VideoContainer.Visibility = Visibility.Hidden;
          if (this.currentStoryboard != null)
          {
            // The storyboard restarts with AutoReverse on and seeks to its duration point, so it
            // plays back from the end instead of repeating the forward part.
            this.currentStoryboard.Remove(this);
            this.currentStoryboard.AutoReverse = true;
            this.currentStoryboard.Begin(this, true);
            this.currentStoryboard.Seek(this, TimeSpan.Zero, TimeSeekOrigin.Duration);
          }
        };
      this.VideoPlayer.MediaEnded += mediaEnded;

      Action action = () =>
      {
        this.VideoPlayer.Visibility = Visibility.Visible;
        this.VideoPlayer.Play();
      };

      // Invoke runs the play action on the view's UI thread and waits for it.
      this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, action);
    }

    public void Handle(HideSomeLettersMessage message)
    {
      if (message != null)
      {
        // Stored even when no highlight can run, for use after the reverse animation.
        this.hiddenLetters = message.LettersToHide;

        // The highlight storyboard must have exactly two children: one targets the letter's path
        // and one targets its text element.
        if (this.highlightLetter != null && this.highlightLetter.Children.Count == 2)
        {
          foreach (var letter in message.LettersToHide)
          {
            Storyboard.SetTargetName(this.highlightLetter.Children[0], "Path_" + letter);
            Storyboard.SetTargetName(this.highlightLetter.Children[1], letter);
            this.highlightLetter.Begin();
          }
        }
      }
    }
  }
}
