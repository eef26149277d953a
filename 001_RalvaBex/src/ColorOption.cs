/*
 * Represents one selectable color swatch: assigning ColorPrice tints the swatch image, a click is
 * forwarded to onButtonClick subscribers with this option as the source, and highlighting plays or
 * stops an optional effects group.
 */
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class ColorOption : MonoBehaviour
{
	public delegate void ColorButtonClick(ColorOption source);

    [SerializeField]
    private TSEffectsGroup effectsGroup;
    [SerializeField]
    private Button colorButton;
    [SerializeField]
    private Image colorImage;

    private ColorPrice colorPrice;

	public ColorPrice ColorPrice
	{
		get 
		{ 
			return colorPrice;
		}
		set 
		{ 
			colorPrice = value;

			colorImage.color = colorPrice.color;
		}
	}

	public  event ColorButtonClick onButtonClick;

	public void OnButtonClick()
    {
        // With no subscribers the click is ignored.
        if(onButtonClick != null)
            onButtonClick(this);
    }

    public void HighLight()
    {
        if(effectsGroup != null)
		    effectsGroup.Play(true);
    }

    public void UnHighlight()
    {
        if(effectsGroup != null)
            effectsGroup.Play(false);
    }
}
