// Stand-in for the Windows shell's thumbnail service (ThumbnailExtractorLib), which these machines
// lack. It gives no picture: under Mono the form could not show a COM picture anyway.
namespace ThumbnailExtractorLib
{
    public interface ThumbnailProvider
    {
        stdole.IPictureDisp GetThumbnail(string path);
    }

    public class ThumbnailProviderClass : ThumbnailProvider
    {
        public stdole.IPictureDisp GetThumbnail(string path)
        {
            return null;
        }
    }
}
