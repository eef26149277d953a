// Stand-in for TMPro.TMP_Text, TextMeshProUGUI and TextAlignmentOptions: a graphic that holds its text,
// alignment, colour and right-to-left flag; nothing is laid out or drawn.
using UnityEngine.UI;

namespace TMPro
{
	// Row by row, left to right: the game compares alignments by this order within a row.
	public enum TextAlignmentOptions
	{
		TopLeft, TopRight,
		Left, Center, Right,
		BottomLeft, BottomRight
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
		public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
		public bool isRightToLeftText { get; set; }
		public UnityEngine.Material fontSharedMaterial { get; set; }
		public void SetText(string sourceText) { text = sourceText; }
	}

	public class TextMeshProUGUI : TMP_Text { }
}
