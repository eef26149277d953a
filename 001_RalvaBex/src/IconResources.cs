/*
 * Loads GUI sprites from Resources by folder, size and file name, and can assign the result
 * straight to an Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconResources
{
    public static void LoadIconToImage(Image image, IconFolderTypes folderType, IconSizeTypes sizeType, string iconFile)
	{
		if (image != null)
		{
			image.sprite = LoadIconSprite(folderType, sizeType, iconFile);
		}
    }

    public static Sprite LoadIconSprite(IconFolderTypes folderType, IconSizeTypes sizeType, string iconFile)
    {
        // The folder is written as its enum name and the size as its integer value, giving
        // GUI/folder/size/file.
        string path = string.Format(filePathFormat, folderType, (int)sizeType, iconFile);

        var loadedIcon = Resources.Load<Sprite>(path);
        return loadedIcon;
    }

    private const string filePathFormat = "GUI/{0}/{1}/{2}";
}
