#region Using Directives

using ZenleVik.Shared.Framework;

#endregion

namespace ZenleVik.Alphabet.Views
{
  #region Using Directives

  #endregion

  ///<summary>
  /// Interaction logic for LearnAlphabetView.xaml
  ///</summary>
  public partial class LearnAlphabetView
  {
    ///<summary>
    /// Initializes a new instance of the <see cref="LearnAlphabetView"/> class.
    ///</summary>
    public LearnAlphabetView()
    {
      // Loads the XAML; the view only defines layout, so this constructor must stay to build the
      // visual tree.
      InitializeComponent();
    }
  }
}
