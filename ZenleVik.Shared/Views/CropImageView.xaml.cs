using System.Windows;
using System.Windows.Documents;
using ZenleVik.Shared.Classes;
using ZenleVik.Shared.Framework;
using ZenleVik.Shared.ViewModels;

namespace ZenleVik.Shared.Views
{
    public partial class CropImageView : DialogView
    {
        private ImageCropperAdorner cropperAdorner;

        /// <summary>
        /// Loads the XAML; Cancel binds by name to CropImageViewModel.
        /// </summary>
        public CropImageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Puts the cropper adorner on the image once it is in the visual tree, where its adorner
        /// layer can be found.
        /// </summary>
        private void ImageToCrop_Loaded(object sender, RoutedEventArgs e)
        {
            if (cropperAdorner != null)
                return;

            var adornerLayer = AdornerLayer.GetAdornerLayer(ImageToCrop);
            if (adornerLayer == null)
                return;

            cropperAdorner = new ImageCropperAdorner(ImageToCrop);
            adornerLayer.Add(cropperAdorner);
        }

        /// <summary>
        /// Hands the region marked on the adorner to the view model, which keeps it and closes.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as CropImageViewModel;
            if (viewModel == null || cropperAdorner == null)
                return;

            viewModel.ImageCropped(cropperAdorner.CropImage());
        }
    }
}
