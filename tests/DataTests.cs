using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void UnknownLanguageIsRefusedAndAMissingKeyReadsAsItself()
    {
        Boot.Reset();
        SceneInitializer initializer = new GameObject("SceneInitializer").AddComponent<SceneInitializer>();
        GameObject gameObject = new GameObject("TSLocalization");
        gameObject.SetActive(false);
        TSLocalization localization = gameObject.AddComponent<TSLocalization>();
        SceneBuilders.Set(localization, "sceneInitializer", initializer);
        SceneBuilders.Set(localization, "settings", Resources.Load<LocalizationSettings>("Localization/LocalizationSettings"));
        gameObject.SetActive(true);
        Boot.Frames(2);
        Assert.Equal("no_such_key", TSLocalization.GetTranslation("no_such_key"));
        Assert.False(localization.LoadLocalization("french"));
        Assert.Equal("en-US", localization.CurrentLanguage.languageString);
    }
}
