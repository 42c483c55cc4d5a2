namespace ZenleVik.Shared.Interfaces
{
    /// <summary>
    /// A view model that hands back a picture chosen from the database.
    /// </summary>
    public interface ISelectedImage
    {
        byte[] SelectedImage { get; }

        int SelectedImageId { get; }
    }
}
