/*
 * Starts the main menu scene and waits for all scene initializers to complete, then checks that a
 * missing translation key returns itself and that an unknown language is refused, leaving en-US
 * current.
 */
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void UnknownLanguageIsRefusedAndAMissingKeyReadsAsItself()
    {
        Assert.True(Boot.Scene("MainMenu", 300, () => SceneInitializer.AllCompleted));
        TSLocalization localization = Object.FindObjectOfType<TSLocalization>();
        Assert.Equal("no_such_key", TSLocalization.GetTranslation("no_such_key"));
        Assert.False(localization.LoadLocalization("french"));
        Assert.Equal("en-US", localization.CurrentLanguage.languageString);
    }
}
