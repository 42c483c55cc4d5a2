#region Using Directives

using ZenleVik.Shared.Framework;

#endregion

namespace ZenleVik.Alphabet.Views
{
  #region Using Directives

  #endregion

  ///<summary>
  /// Interaction logic for MainMenuView.xaml
  ///</summary>
  public partial class MainMenuView
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MainMenuView"/> class.
    /// </summary>
    public MainMenuView()
    {
      // Loads the XAML; the view only defines layout, so this constructor must stay to build the
      // visual tree.
      InitializeComponent();
    }
  }
}
