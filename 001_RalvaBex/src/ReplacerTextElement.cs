using UnityEngine;
using TMPro;

//fills the placeholder in the original text with one value
public class ReplacerTextElement : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textMesh;

    private string originalText = string.Empty;

    public void ReplaceText(string replaceValue)
    {
        // The template is captured on first use so repeated replacements format the original
        // placeholder and not the last result.
        if (string.IsNullOrEmpty(originalText)) originalText = textMesh.text;
        // The template must hold a {0} placeholder; a brace that does not match throws a format
        // error.
        textMesh.SetText(string.Format(originalText, replaceValue));
    }
}
