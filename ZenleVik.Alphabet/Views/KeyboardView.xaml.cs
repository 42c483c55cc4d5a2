#region Using Directives

using ZenleVik.Shared.Framework;

#endregion

namespace ZenleVik.Alphabet.Views
{
  #region Using Directives

  #endregion

  ///<summary>
  /// Interaction logic for KeyboardView.xaml
  ///</summary>
  public partial class KeyboardView
  {
    ///<summary>
    /// Initializes a new instance of the <see cref="KeyboardView"/> class.
    ///</summary>
    public KeyboardView()
    {
      // Loads the XAML; the view only defines layout, so this constructor must stay to build the
      // visual tree.
      InitializeComponent();
    }
  }
}
