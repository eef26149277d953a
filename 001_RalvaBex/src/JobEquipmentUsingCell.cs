/*
 * List cell that shows its sprite data in the attachment image.
 */
using UnityEngine;
using UnityEngine.UI;

public class JobEquipmentUsingCell : ListBasedContentCell<Sprite>
{
    [SerializeField]
    private Image attachmentImage;

    protected override void Refresh() {
        attachmentImage.sprite = data;
    }
}
