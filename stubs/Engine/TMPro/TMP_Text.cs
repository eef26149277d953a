// Stand-in for TMPro.TMP_Text, TextMeshProUGUI and TextAlignmentOptions: a graphic that holds its text,
// alignment, colour and right-to-left flag; nothing is laid out or drawn.
using UnityEngine.UI;

namespace TMPro
{
	// The engine's numbers: horizontal bits (1 left, 2 centre, 4 right) plus vertical bits (256 top, 512 middle, 1024 bottom).
	public enum TextAlignmentOptions
	{
		TopLeft = 257, Top = 258, TopRight = 260,
		Left = 513, Center = 514, Right = 516,
		BottomLeft = 1025, Bottom = 1026, BottomRight = 1028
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
