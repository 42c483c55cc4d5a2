#region Using Directives

using ZenleVik.Shared.Framework;

#endregion

namespace ZenleVik.Alphabet.Views
{
  #region Using Directives

  #endregion

  ///<summary>
  /// Interaction logic for RegisterView.xaml
  ///</summary>
  public partial class RegisterView
  {
    ///<summary>
    /// Initializes a new instance of the <see cref="RegisterView"/> class.
    ///</summary>
    public RegisterView()
    {
      // Loads the XAML; the view only defines layout, so this constructor must stay to build the
      // visual tree.
      InitializeComponent();
    }
  }
}
