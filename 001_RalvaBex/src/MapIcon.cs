/*
 * A map marker showing a sprite, a tint, optional text and an optional pulsing effect.
 */
using TMPro;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class MapIcon : MonoBehaviour
{
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private Image image;
    [SerializeField] private TextMeshProUGUI textComponent;

    [SerializeField] private TSEffectsGroup pingPongEffect;

    public RectTransform RectTransform { get { return rectTransform; } }


    public void SetText(string textString)
    {
        if (textComponent != null) {
            textComponent.gameObject.SetActive(true);
            textComponent.SetText(textString);
        }
    }

    public void SetPingPongEffect(bool state)
    {
        if (RectTransform == null) {
            return;
        }

        if (pingPongEffect == null) {
            return;
        }

        if (state) {
            pingPongEffect.Play(true);
        }
        else {

            // Stopping resets the tweens and restores full opacity through a CanvasGroup on the
            // effect's own object.
            pingPongEffect.ResetTweensManual();
            pingPongEffect.GetComponent<CanvasGroup>().alpha = 1;

        }
    }

    public void Set(Sprite sprite, Color color, string text, bool show)
    {
        // Only the image is hidden; text set earlier keeps its state.
        image.gameObject.SetActive(show);

        if (!show) {
            return;
        }

        if (!string.IsNullOrEmpty(text)) {
            SetText(text);
        }

        // default(Color) is transparent black, so passing it gives white, and a fully transparent
        // black tint cannot be set this way.
        if (color == default(Color)) {
            color = Color.white;
        }

        image.sprite = sprite;
        image.color = color;
    }
}
