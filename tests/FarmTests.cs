/*
 * Drives the farm scenes by tapping the screen points given in the class summary. Tap steps two
 * frames after each tap so the UI has reacted before asserting. Plant names the newest plant clone
 * under a field, Asks tells whether any care prompt shows, and Pick chooses a seed through UIFarm.
 * Grown saves two planted fields through PlayerPrefsKey before building, so the farm restores
 * them. The tests follow planting, care, stages, selling, coins, exp, a scene reload and the farm
 * house.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The farm of the example scene: Field1 and Field2 open, Field3 locked, tapped at screen
/// (424|640|856, 360); a field's sell offer and first coin at (x, 468) and (x - 54, 468).
/// </summary>
public class FarmTests
{
    static void Tap(float x, float y)
    {
        EngineHost.Tap(x, y);
        EngineHost.Step();
        EngineHost.Step();
    }

    static FarmField Field(int n)
    {
        return GameObject.Find("Field" + n).GetComponent<FarmField>();
    }

    // The plant shown on the field (the newest clone: a replaced one goes at the frame's end).
    static string Plant(FarmField field)
    {
        Transform plant = field.transform.Cast<Transform>().LastOrDefault(t => t.name.EndsWith("(Clone)"));
        // Unity's bool conversion is false for a missing transform, so a field without a plant
        // gives null.
        return plant ? plant.name.Replace("(Clone)", "") : null;
    }

    static bool Asks(FarmField f)
    {
        return f.objwater.activeSelf || f.objfertilization.activeSelf || f.objinsecticide.activeSelf || f.objsunlight.activeSelf;
    }

    static void Pick(int plant)
    {
        // The seed is chosen by handing ButtonSelectPlant the UILabel of the object named Plant
        // plus the number.
        Object.FindObjectOfType<UIFarm>().ButtonSelectPlant(GameObject.Find("Plant" + plant).GetComponent<UILabel>());
    }

    static void Farm()
    {
        FarmScene.Build();
        EngineHost.Step();
    }

    // The farm as an earlier run left it: plant 1 at stage 2 on Field1 and at stage 3 on Field2.
    static void Grown()
    {
        EngineHost.Reset();
        for (int n = 1; n <= 2; n++)
        {
            // Type n + 1 gives Field1 2 and Field2 3, the value that GetFameTypeNum tracks as the
            // stage in the growth test.
            PlayerPrefsKey.SetFameIsUse("Field" + n, true);
            PlayerPrefsKey.SetFameTagNum("Field" + n, 0);
            PlayerPrefsKey.SetFameTypeNum("Field" + n, n + 1);
        }
        Farm();
    }

    [Fact]
    public void PlantCareGrowAndSellGiveExpCoinsAndTheHarvestCount()
    {
        // Planting plant 2 on Field1 takes exp from 0 to −10. In each of three rounds, the field
        // asks for care and the alarm shows after 3 s, a tap gives care, and 4.1 s later the plant
        // is one stage on with that stage saved. The alarm stays on at stage 3.
        EngineHost.Reset();
        Farm();
        UIFarm ui = Object.FindObjectOfType<UIFarm>();
        FarmField field = Field(1);
        Pick(2);
        Tap(424, 360);
        Assert.Equal(-10f, PlayerPrefsKey.GetGameCurrentExpData());
        EngineHost.Run(0.7f);
        Assert.Equal("Plant2Stage0", Plant(field));
        for (int stage = 1; stage <= 3; stage++)
        {
            EngineHost.Run(3f);
            Assert.True(Asks(field));
            Assert.True(ui.labelalarm.activeSelf);
            Tap(424, 360);
            Assert.False(Asks(field));
            EngineHost.Run(4.1f);
            Assert.Equal("Plant2Stage" + stage, Plant(field));
            Assert.Equal(stage, PlayerPrefsKey.GetFameTypeNum("Field1"));
            Assert.Equal(stage == 3, ui.labelalarm.activeSelf);
        }
        // After 3.5 s the slider is full; a tap offers the sale and tapping the offer sells. After
        // 2.1 s the field is free, every coin shows, exp goes from −10 to 30 (+40), and plant 2's
        // harvest is counted at index 1.
        EngineHost.Run(3.5f);
        Assert.Equal(1f, ui.uislider.fillAmount);
        Tap(424, 360);
        Assert.True(field.objsell.activeSelf);
        Tap(424, 468);
        EngineHost.Run(2.1f);
        Assert.Null(Plant(field));
        Assert.False(field.GetFieldIsUse());
        Assert.All(field.coins, c => Assert.True(c.activeSelf));
        Assert.Equal(30f, PlayerPrefsKey.GetGameCurrentExpData());
        Assert.Equal(1, PlayerPrefsKey.GetFameFieldPlantNum(1));
        // The first coin sits 54 px left of the offer; collecting it adds 1 coin and hides it.
        Tap(370, 468);
        Assert.Equal(1, PlayerPrefsKey.GetGameCoins());
        Assert.False(field.coins[0].activeSelf);
    }

    [Fact]
    public void CareIsAskedOnlyBelowStage3()
    {
        // After 3.1 s only Field1, at stage 2, asks for care. Caring moves it to stage 3, and
        // neither field asks again in the next 10 s.
        Grown();
        EngineHost.Run(3.1f);
        Assert.True(Asks(Field(1)));
        Assert.False(Asks(Field(2)));
        Tap(424, 360);
        EngineHost.Run(4.1f);
        Assert.Equal("Plant1Stage3", Plant(Field(1)));
        EngineHost.Run(10f);
        Assert.False(Asks(Field(1)) || Asks(Field(2)));
    }

    [Fact]
    public void SellingIsOfferedOnlyAtStage3AndNotDuringASale()
    {
        // Tapping Field1 at stage 2 offers no sale, Field2 at stage 3 does, and tapping another
        // field closes the offer. During the 2 s sale and after it, Field2 offers nothing. The
        // sale gives 40 exp and counts plant 1 at index 0.
        Grown();
        Tap(424, 360);
        Assert.False(Field(1).objsell.activeSelf);
        Tap(640, 360);
        Assert.True(Field(2).objsell.activeSelf);
        Tap(424, 360);
        Assert.False(Field(2).objsell.activeSelf);
        Tap(640, 360);
        Tap(640, 468);
        Assert.True(Field(2).sell.activeSelf);
        Tap(640, 360);
        Assert.False(Field(2).objsell.activeSelf);
        EngineHost.Run(2.1f);
        Tap(640, 360);
        Assert.False(Field(2).objsell.activeSelf);
        Assert.Equal(40f, PlayerPrefsKey.GetGameCurrentExpData());
        Assert.Equal(1, PlayerPrefsKey.GetFameFieldPlantNum(0));
    }

    [Fact]
    public void ARestartRestoresThePlantAtItsStageAndLockedFieldsStayEmpty()
    {
        // Planting on locked Field3 fails. On Field2, plant 3 reaches stage 1 after one care
        // round.
        EngineHost.Reset();
        Farm();
        Pick(3);
        Tap(856, 360);
        Assert.False(Field(3).GetFieldIsUse());
        Tap(640, 360);
        EngineHost.Run(3.7f);
        Tap(640, 360);
        EngineHost.Run(4.1f);
        Assert.Equal("Plant3Stage1", Plant(Field(2)));

        // After reloading SceneFarm and building again, Field2 is restored at stage 1 and asks for
        // care again, while Field1 stays empty.
        SceneManager.LoadScene("SceneFarm");
        EngineHost.Step();
        Farm();
        Assert.Equal("Plant3Stage1", Plant(Field(2)));
        Assert.Null(Plant(Field(1)));
        EngineHost.Run(3.1f);
        Assert.True(Asks(Field(2)));
    }

    [Fact]
    public void TheFarmHouseShowsTheHarvestAndHidesPlantsNeverGrown()
    {
        // A saved count of 3 for plant index 2 shows that plant and its count in the house, and
        // plants with no harvest stay hidden. Each close button returns to the previous scene,
        // which is built again after loading.
        EngineHost.Reset();
        PlayerPrefsKey.SetFameFieldPlantNum(2, 3);
        Farm();
        Object.FindObjectOfType<UIFarm>().ButtonFarmHouse();
        EngineHost.Step();
        Assert.Equal("SceneFarmHouse", SceneManager.GetActiveScene().name);
        FarmScene.BuildHouse();
        EngineHost.Step();
        // Sorting by plane_tag makes array index i match harvest index i.
        PlantNum[] plants = Object.FindObjectsOfType<PlantNum>().OrderBy(p => p.plane_tag).ToArray();
        Assert.True(plants[2].plant.activeSelf);
        Assert.Equal("3", plants[2].uinum.GetComponent<UILabel>().text);
        Assert.False(plants[0].plant.activeSelf || plants[0].uinum.gameObject.activeSelf);
        Assert.False(plants[1].plant.activeSelf);
        Object.FindObjectOfType<UIFarmHouse>().ButtonClose();
        EngineHost.Step();
        Assert.Equal("SceneFarm", SceneManager.GetActiveScene().name);
        Farm();
        Object.FindObjectOfType<UIFarm>().ButtonClose();
        EngineHost.Step();
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
    }
}
