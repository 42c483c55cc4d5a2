/*
 * View model for choosing a picture and holding it as encoded bytes in CurrentImage. The bytes can
 * come from a file dialog, the clipboard, a crop dialog or a loaded byte array. Every source sets
 * CurrentImage, which clears the decoded cache and notifies Image and HasImage. Sources other than
 * LoadImage also mark the picture as new and not from the database. GetImage decodes the bytes
 * once into cachedImage and resizes from that copy, and Image decodes a fresh bitmap on every
 * read.
 */
using System;
using System.IO;
using ZenleVik.Shared.Application;
using ZenleVik.Shared.Framework;
using ZenleVik.Shared.Interfaces;
using System.Windows.Media.Imaging;
using ZenleVik.Utils;
using System.Windows;


namespace ZenleVik.Shared.ViewModels
{
    public class SelectImageViewModel : BaseViewModel
    {
        //Fields
        //  Private Fields
        private const int MIN_WIDTH = 200;
        private const int MIN_HEIGHT = 200;

        /// <summary>
        /// Decoded copy of CurrentImage used only by GetImage; it is set to null whenever
        /// CurrentImage is replaced, so it never shows an older picture.
        /// </summary>
        private BitmapImage cachedImage;
        private byte[] currentImage;
        /// <summary>
        /// Starts as true; LoadImage sets it to false, and every other source sets it to true.
        /// </summary>
        private bool isNewImage = true;
        private int height = 245;
        /// <summary>
        /// Folder under the common application data directory that is used as the dialog's starting
        /// folder.
        /// </summary>
        private readonly string storymakerPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Geddes Productions\\Pics\\";

        //Constructors

        #region constructors
        public SelectImageViewModel()
        {
            // Resolved from the IoC container when the view model is built, and used to read image
            // files.
            IOService = IoC.GetInstance<IOService>();
        }


        #endregion constructors

        //Properties
        //  Public Properties

        #region public properties
        public int Height
        {
            get { return height; }
            set
            {
                height = value;
                NotifyOfPropertyChange(() => Height);
            }
        }

        public bool IsNewImage
        {
            get { return isNewImage; }
            set
            {
                isNewImage = value;
                NotifyOfPropertyChange(() => IsNewImage);
            }
        }
        public bool IsDatabaseImage { get; set; }
        public int DatabaseImageId { get; set; }

        public bool IsStoryMakerInstalled
        {
            // Checks only that the folder exists on disk.
            get { return Directory.Exists(storymakerPath); }
        }

        public bool HasImage
        {
            get { return CurrentImage != null; }
        }

        public byte[] CurrentImage
        {
            get
            {
                return currentImage;
            }
            set
            {
                // Image and HasImage are derived from these bytes, so they are notified here too.
                currentImage = value;
                cachedImage = null;
                NotifyOfPropertyChange(() => CurrentImage);
                NotifyOfPropertyChange(() => Image);
                NotifyOfPropertyChange(() => HasImage);
            }
        }

        /// <summary>
        /// Builds a new BitmapImage from the bytes on each read; callers that read it several times
        /// decode it several times.
        /// </summary>
        public BitmapImage Image
        {
            get
            {
                if (CurrentImage == null)
                    return null;

                var image = new BitmapImage();

                image.BeginInit();
                image.StreamSource = new MemoryStream(CurrentImage);
                image.EndInit();

                return image;
            }
        }
        #endregion public properties

        //  Private Properties
        #region private properties

        private IOService IOService { get; set; }

        #endregion private properties

        //Methods
        //  Public Methods
        #region public methods

        /// <summary>
        /// Displays a warning message if the file can not be opened.
        /// </summary>
        public void GetImagePath()
        {
            GetImagePathFromDialog();
        }

        public void GetImageFromDB()
        {
        }

        public void GetImagePathFromStoryMaker()
        {
            // Same dialog flow as GetImagePath, but it opens in the folder held in storymakerPath.
            GetImagePathFromDialog(storymakerPath);
        }

        public void GetImageFromClipBoard()
        {
            if (System.Windows.Clipboard.ContainsImage())
            {
                BitmapSource image = System.Windows.Clipboard.GetImage();

                // The clipboard bitmap is encoded as PNG bytes, so CurrentImage always holds an
                // encoded file rather than raw pixels.
                using (var memoryStream = new MemoryStream())
                {
                    BitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(image));
                    encoder.Save(memoryStream);

                    CurrentImage = memoryStream.ToArray();
                }

                IsNewImage = true;
                cachedImage = null;
                IsDatabaseImage = false;
                NotifyOfPropertyChange(() => Image);
            }
        }

        public void RotateLeft()
        {
            var image = ImageUtils.RotateImage(Image, -90);
            // Setting CurrentImage clears cachedImage, so GetImage after rotating resizes the
            // rotated picture.
            CurrentImage = ImageUtils.ImageToArray(image, 100);

            IsNewImage = true;
            IsDatabaseImage = false;
        }

        public void RotateRight()
        {
            var image = ImageUtils.RotateImage(Image, 90);
            CurrentImage = ImageUtils.ImageToArray(image, 100);

            IsNewImage = true;
            IsDatabaseImage = false;
        }

        /// <summary>
        /// Gets the current image resized to the passed in size.
        /// </summary>
        /// <param name="size">The desired size of the image in pixels.</param>
        public byte[] GetImage(int size)
        {
            if (cachedImage == null)
            {
                var image = new BitmapImage();

                image.BeginInit();
                image.StreamSource = new MemoryStream(CurrentImage);
                image.EndInit();

                cachedImage = image;
            }

            return ImageUtils.ResizeImage(cachedImage, size, 90);
        }

        public void LoadImage(byte[] image)
        {
            // Marks the picture as already existing; IsDatabaseImage is left as it was.
            CurrentImage = image;
            IsNewImage = false;
        }

        public void LoadImage(string filename)
        {
            // Reads the file directly; unlike the dialog path, no format or size check runs here.
            LoadImage(IOService.ReadFileWithPath(filename));
        }

        public void StartCropping()
        {
            // The crop dialog gets a bitmap decoded from the current bytes, and CropComplete
            // handles the result.
            var vm = ViewModelFactory.GetViewModel<CropImageViewModel>();
            vm.Image = Image;

            // The dialog is at least 800 by 500 and grows to the image size. Example: a 640 by 480
            // image gives 800 by 500, and a 1200 by 900 image gives 1200 by 900.
            DialogService.OpenFullscreenDialog(vm, Math.Max(Image.Width, 800), Math.Max(Image.Height, 500), CropComplete);
        }

        #endregion public methods


        //  Private Methods

        #region private methods

        public void GetImagePathFromDialog(string initialDirectory = "")
        {
            // An empty initialDirectory is passed on as is; a blank path means the user picked
            // nothing, and nothing changes.
            var filePath = DialogService.OpenImageDialog(initialDirectory);

            if (!string.IsNullOrWhiteSpace(filePath))
            {
                // IsImageValid has already shown its own warning, so the current picture is simply
                // kept.
                if (!IsImageValid(filePath))
                    return;

                IsNewImage = true;
                CurrentImage = IOService.ReadFileWithPath(filePath);
                cachedImage = null;
                IsDatabaseImage = false;
            }
        }

        /// <summary>
        /// Returns false after showing a warning when the file cannot be loaded, including the
        /// exception message, or when either side is below the minimum. Example: a 300 by 150
        /// picture fails because its height is under 200.
        /// </summary>
        private bool IsImageValid(string filePath)
        {
            BitmapImage image = null;

            try
            {
                image = ImageUtils.LoadImage(filePath);
            }
            catch (Exception e)
            {
                DialogService.DisplayWarningMessage(
                    TextResourceService.GetResourceString("Warning"), TextResourceService.GetResourceString("InvalidFile") + " - " + e.Message);

                return false;
            }

            if (image.Width < MIN_WIDTH || image.Height < MIN_HEIGHT)
            {
                DialogService.DisplayWarningMessage(
                    TextResourceService.GetResourceString("Warning"), string.Format(TextResourceService.GetResourceString("InvalidImageDimensions"), MIN_WIDTH, MIN_HEIGHT));

                return false;
            }

            return true;
        }

        private void CropComplete(BaseViewModel vm)
        {
            var cropImageVM = vm as CropImageViewModel;

            // A cancelled crop leaves CroppedImage null, so the current picture is kept.
            if (cropImageVM != null && cropImageVM.CroppedImage != null)
            {
                CurrentImage = ImageUtils.ImageToArray(BitmapFrame.Create(cropImageVM.CroppedImage), 100);
                IsNewImage = true;
                IsDatabaseImage = false;
            }
        }

        private void ImageFromDBComplete(BaseViewModel vm)
        {
            // Takes both the bytes and the database id from the dialog's result and marks the
            // picture as coming from the database.
            var selectedImageVM = vm as ISelectedImage;

            if (selectedImageVM != null)
            {
                CurrentImage = selectedImageVM.SelectedImage;
                DatabaseImageId = selectedImageVM.SelectedImageId;
                IsNewImage = true;
                IsDatabaseImage = true;
            }
        }

        #endregion private methods
    }
}
