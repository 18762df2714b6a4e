/*
 * Stores an injected texture in the texture cache and writes it as a PNG file at its profile
 * picture path. Inject must run before Execute.
 */
using System.IO;
using Svelto.ServiceLayer;
using UnityEngine;

class PngSaveRequest : IServiceRequest<PictureUpdateVO>, IWaitOnServiceRequest
{
    PictureUpdateVO pictureUpdateVO;

    public void Inject(PictureUpdateVO value)
    {
        pictureUpdateVO = value;
    }

    public void Execute()
    {
        // The folder is created first so File.WriteAllBytes has a directory to write into.
        if (!Directory.Exists(SystemPath.GetPictureFolder()))
            Directory.CreateDirectory(SystemPath.GetPictureFolder());

        ResourceCache.TextureCache.Add(pictureUpdateVO.pictureId, pictureUpdateVO.texture);
        string path = SystemPath.GetProfilePictureFilepath(pictureUpdateVO.pictureId);

        File.WriteAllBytes(path, pictureUpdateVO.texture.EncodeToPNG());
    }
}
