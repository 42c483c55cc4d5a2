#region Using Directives

using System;
using System.Windows;
using System.Windows.Media.Animation;

#endregion

namespace ZenleVik.Alphabet.Views
{
  #region Using Directives

  #endregion

  /// <summary>
  /// Interaction logic for Instructions.xaml
  /// </summary>
  public partial class Instructions
  {
    /// <summary>
    /// Gets or sets the instruction text.
    /// </summary>
    /// <value>The instruction text.</value>
    public object InstructionText
    {
      // Typed as object so any content, not only a string, can be shown; the default is an empty
      // string.
      get { return GetValue(InstructionTextProperty); }
      set { SetValue(InstructionTextProperty, value); }
    }

    /// <summary>
    /// Gets or sets the time to display instructions.
    /// </summary>
    /// <value>The time to display instructions.</value>
    public KeyTime DisplayTime
    {
      // Defaults to eight seconds; the value is a KeyTime so it can be bound directly to a key
      // frame time in XAML.
      get { return (KeyTime) GetValue(DisplayTimeProperty); }
      set { SetValue(DisplayTimeProperty, value); }
    }

    /// <summary>
    /// Gets or sets the time to hide instructions.
    /// </summary>
    /// <value>The time to hide instructions.</value>
    public KeyTime TimeToHide
    {
      // Defaults to 8.5 seconds, half a second after DisplayTime, so with the defaults hiding
      // starts after the text has been shown.
      get { return (KeyTime) GetValue(TimeToHideProperty); }
      set { SetValue(TimeToHideProperty, value); }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Instructions"/> class.
    /// </summary>
    public Instructions()
    {
      // Loads the XAML; the dependency property defaults apply until a binding or setter overrides
      // them.
      InitializeComponent();
    }

    #region Dependency Properties

    ///<summary>
    /// Display text for Instruction.
    ///</summary>
    public static readonly DependencyProperty InstructionTextProperty =
      DependencyProperty.Register("InstructionText", typeof(object), typeof(Instructions),
                                  new UIPropertyMetadata(""));

    ///<summary>
    /// DependencyProperty for <see cref="DisplayTime"/>
    ///</summary>
    public static readonly DependencyProperty DisplayTimeProperty =
      DependencyProperty.Register("DisplayTime", typeof(KeyTime), typeof(Instructions),
                                  new UIPropertyMetadata(KeyTime.FromTimeSpan(TimeSpan.FromSeconds(8d))));

    ///<summary>
    /// DependencyProperty for <see cref="TimeToHide"/>
    ///</summary>
    public static readonly DependencyProperty TimeToHideProperty =
      DependencyProperty.Register("TimeToHide", typeof(KeyTime), typeof(Instructions),
                                  new UIPropertyMetadata(KeyTime.FromTimeSpan(TimeSpan.FromSeconds(8.5))));
    #endregion
  }
}
