using System.Windows;
using System.Windows.Documents;
using ZenleVik.Shared.Classes;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Shared.Views
{
    public partial class EditSoundView : DialogView
    {
        private WaveFormSelectionAdorner selectionAdorner;

        /// <summary>
        /// Loads the XAML; the buttons bind by name to EditSoundViewModel.
        /// </summary>
        public EditSoundView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Puts the selection adorner on the wave form once it is in the visual tree, where its
        /// adorner layer can be found. Dragging on it sets the wave form's selection times, which
        /// the two-way bindings pass to the view model.
        /// </summary>
        private void SoundWaveForm_Loaded(object sender, RoutedEventArgs e)
        {
            if (selectionAdorner != null)
                return;

            var adornerLayer = AdornerLayer.GetAdornerLayer(SoundWaveForm);
            if (adornerLayer == null)
                return;

            selectionAdorner = new WaveFormSelectionAdorner(SoundWaveForm);
            adornerLayer.Add(selectionAdorner);
        }
    }
}
