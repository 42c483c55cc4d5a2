/*
 * Dialog view model that holds the image to crop. When the view reports the cropped bitmap, it
 * stores it in CroppedImage and closes so the opener can read it; Cancel closes without setting
 * it.
 */
using ZenleVik.Shared.Framework;
using Caliburn.Micro;
using System.Windows.Media.Imaging;

namespace ZenleVik.Shared.ViewModels
{
    public class CropImageViewModel : DialogViewModel
    {
        private BitmapImage image;
        private CroppedBitmap croppedImage;

        public BitmapImage Image
        {
            get { return image; }
            set
            {
                image = value;
                NotifyOfPropertyChange(() => Image);
            }
        }
        public CroppedBitmap CroppedImage
        {
            get { return croppedImage; }
            set
            {
                croppedImage = value;
                NotifyOfPropertyChange(() => CroppedImage);
            }
        }

        /// <summary>
        /// CroppedImage is set before TryClose so that a close handler reading it sees the new
        /// crop.
        /// </summary>
        public void ImageCropped(CroppedBitmap croppedImage)
        {
            CroppedImage = croppedImage;

            TryClose();
        }

        public void Cancel()
        {
            Close(true);
        }
    }
}
