/*
 * Sets an Image's colour and records its first colour, using cyan to mean that no colour is
 * recorded yet.
 */
using UnityEngine;
using UnityEngine.UI;

//replaces color of the image
public class ReplacerImageColorElement : MonoBehaviour
{
    [SerializeField]
    private Image image;

    private Color originalColor = Color.cyan;

    public void ReplaceColor(Color replaceValue)
    {
        if (originalColor == Color.cyan) originalColor = image.color;
        image.color = replaceValue;
    }
}
