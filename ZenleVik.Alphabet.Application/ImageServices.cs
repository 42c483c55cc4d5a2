/*
 * Saves an image through the repository given at construction, inserting it when its ImageId is
 * still zero and updating it otherwise.
 */
namespace ZenleVik.Alphabet.Application
{
    using ZenleVik.Alphabet.Data;
    using ZenleVik.Alphabet.Domain;
    using System;

    public class ImageServices
    {
        private IImageRepository imageRepository;

        public ImageServices(IImageRepository imageRepository)
        {
            this.imageRepository = imageRepository;
        }

        public void SaveImage(Image image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            // A zero id marks an image with no stored row yet; a null image is rejected before
            // this check.
            if (image.ImageId == 0)
            {
                this.imageRepository.Insert(image);
            }
            else
            {
                this.imageRepository.Update(image);
            }
        }
    }
}
