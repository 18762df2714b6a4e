/*
 * A profile picture to save: its id and its texture.
 */
using UnityEngine;

internal sealed class PictureUpdateVO
{
    public string pictureId;

    public Texture2D texture;
}
