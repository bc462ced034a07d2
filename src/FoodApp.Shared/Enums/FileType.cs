/*
 * Classifies stored files as a main image, another image, or a document.
 */
namespace FoodApp.Shared.Enums
{
    public enum FileType
    {
        MainImage,
        Image,
        Document
    }
}
