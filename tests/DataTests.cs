using System;
using UnityEngine;
using Xunit;

public class DataTests
{
    /// <summary>
    /// A clean engine with the scene manager that DataSheet needs before it loads the sheet.
    /// </summary>
    private static TSSceneManager SceneManagerPresent()
    {
        Boot.Reset();
        return new GameObject("TSSceneManager").AddComponent<TSSceneManager>();
    }

    [Fact]
    public void DataSheetServesTheRowsTheJobsLookUp()
    {
        SceneManagerPresent();
        Assert.Equal(new[] { 21600, 86400, 172800, 345600 }, DataSheet.CropModel.GetStages((int)FieldCropType.Wheat - 1));
        Assert.Equal(FieldCropType.Maize, DataSheet.CropModel.GetByIndex((int)FieldCropType.Maize - 1).crop_type);
        Assert.Equal(100000, DataSheet.DifficultyModel.GetById("Normal").startCapital);
        Assert.Equal(3, DataSheet.SettingsModel.GetById("jobs_showed_max").GetIntValue());
        Assert.Equal(0.9f, DataSheet.SettingsModel.GetById("jobs_field_complation_threshold").GetFloatValue());
        Assert.Equal(new[] { "Worker_1", "Worker_2", "Worker_3" }, DataSheet.SettingsModel.TryGetValueStringArray("worker_names"));
        Assert.Equal(0, DataSheet.SettingsModel.TryGetValueInt("no_such_setting"));
    }

    [Fact]
    public void EconomyRowsParseTheirColumns()
    {
        SceneManagerPresent();
        DataTradingPost post = DataSheet.TradingPostModel.GetById("TP_GrainMill");
        Assert.Equal(6, post.GetOpeningTime());
        Assert.Equal(20, post.GetClosingTime());
        Assert.True(DataSheet.SellLocationModel.IsProductAvailableAtTradingPost("PROD_WHEAT", "TP_GrainMill"));
        Assert.False(DataSheet.SellLocationModel.IsProductAvailableAtTradingPost("PROD_HAY", "TP_GrainMill"));
        Assert.Equal(200000, DataSheet.SellLocationModel.GetCapacity("PROD_WHEAT", "TP_GrainMill").capacity);
        Assert.Equal(0, DataSheet.SellLocationModel.GetCapacity("PROD_WHEAT", "TP_Dairy").capacity);
        DataTransactionPool pool = DataSheet.TransactionPoolModel.GetById("TR_50");
        DataTransactionPool.AmountRange range = pool.AmountRangeStringToObject(pool.transactionAmounts[1]);
        Assert.Equal(950, range.minAmount);
        Assert.Equal(3400, range.maxAmount);
        ValueRange rain = DataSheet.WeatherEffectModel.GetById("WE_Rain").GetValues("rain");
        Assert.Equal(0.4f, rain.minValue);
        Assert.Equal(0.8f, rain.maxValue);
        Assert.Throws<ArgumentException>(() => DataSheet.WeatherEffectModel.GetById("WE_Rain").GetValues("snow"));
    }

    [Fact]
    public void DataSheetIsGoneWithoutTheSceneManager()
    {
        TSSceneManager sceneManager = SceneManagerPresent();
        Assert.NotNull(DataSheet.CropModel);
        UnityEngine.Object.DestroyImmediate(sceneManager.gameObject);
        Assert.Throws<NullReferenceException>(() => DataSheet.CropModel);
    }

    [Fact]
    public void JobDesignsLoadWithTheirStepClasses()
    {
        Boot.Reset();
        JobDesignCollection designs = Resources.Load<JobDesignCollection>("Jobs/JobDesignCollection");
        Assert.Equal(9, designs.JobsList.Length);
        Assert.IsType<JDSCheckDebtPayedBack>(designs.CareerJob.stepsList.Find(s => s.name == "Mission8PayDebt"));
        Assert.Same(designs.TutorialJob, designs.GetJobDesignData("job_tutorial"));
        Assert.Null(designs.GetJobDesignData("job_unknown"));
    }

    [Fact]
    public void TextsComeFromTheActiveLanguageColumn()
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
        Assert.Equal("en-US", localization.CurrentLanguage.languageString);
        Assert.Equal("Product sold", TSLocalization.GetTranslation("market_product_sold_title"));
        Assert.True(localization.LoadLocalization("fr-FR"));
        Assert.Equal("Produit vendu", TSLocalization.GetTranslation("market_product_sold_title"));
        Assert.Equal("no_such_key", TSLocalization.GetTranslation("no_such_key"));
        Assert.False(localization.LoadLocalization("french"));
        Assert.Equal("fr-FR", localization.CurrentLanguage.languageString);
    }
}
