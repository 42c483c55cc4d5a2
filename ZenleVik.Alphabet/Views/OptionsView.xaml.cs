#region Using Directives

using ZenleVik.Shared.Framework;

#endregion

namespace ZenleVik.Alphabet.Views
{
  #region Using Directives

  #endregion

  /// <summary>
  /// Interaction logic for OptionsView.xaml
  /// </summary>
  public partial class OptionsView
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="OptionsView"/> class.
    /// </summary>
    public OptionsView()
    {
      // Loads the XAML; the view only defines layout, so this constructor must stay to build the
      // visual tree.
      InitializeComponent();
    }
  }
}
