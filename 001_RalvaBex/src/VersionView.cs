/*
 * On Awake, sets the text to the translated versionTextKey, a colon and a space, then
 * Application.version.
 */
using UnityEngine;
using TMPro;

public class VersionView : MonoBehaviour {
    [SerializeField]
    private TextMeshProUGUI versionNumberText;
    [SerializeField]
    private string versionTextKey = "Version";

    private string versionNumber = string.Empty;


    private void Awake() {
        versionNumber = Application.version;
        string tranlatedVersion = TSLocalization.GetTranslation(versionTextKey, false, true);
        versionNumberText.SetText(tranlatedVersion + ": " + versionNumber);
    }
}
