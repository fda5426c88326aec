/*
 * Builds a shop scene by hand and drives Shop_Script through engine frames: opening, buying,
 * picking the standard skin, drag-scrolling and returning to the menu. It also checks that one
 * music object survives a scene load and that the statistic script sends its event. State passes
 * through PlayerPrefs and the script's fields; each entry's price text is 100 times its number.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopTests : EngineTest
{
    readonly Shop_Script shop;

    /// <summary>The shop scene: three skins priced 100, 200 and 300, each with a price text and a coin as children.</summary>
    public ShopTests()
    {
        SceneManager.LoadScene("Shop");
        shop = new GameObject("Shop").AddComponent<Shop_Script>();
        shop.AllSkins = new List<Sprite>();
        shop.AllPriseList = new List<Image>();
        for (int i = 1; i <= 3; i++)
        {
            shop.AllSkins.Add(new Sprite());
            var entry = Level.UI<Image>("Skin " + i);
            // A child attached later keeps its world position, so the coin, made at the origin,
            // sits at local (-100i, 200) under entry i.
            entry.transform.position = new Vector3(100 * i, -200, 0);
            var price = Level.UI<Text>("Price");
            price.text = (100 * i).ToString();
            price.transform.parent = entry.transform;
            Level.UI<Image>("Coin").transform.parent = entry.transform;
            shop.AllPriseList.Add(entry);
        }
        shop.standart = Level.UI<Image>("Standart");
        shop.selectedSkin = Level.UI<Image>("Check mark");
        // Scale 2 lets the checks tell that the shop resets the mark's scale to 1.
        shop.selectedSkin.transform.localScale = new Vector3(2, 2, 2);
        shop.skins = Level.UI<Image>("Skins").rectTransform;
        shop.UpL = Level.UI<Image>("UpL").rectTransform;
        shop.UpR = Level.UI<Image>("UpR").rectTransform;
        shop.shopName = Level.UI<Image>("ShopName").rectTransform;
        shop.backToMenu = Level.UI<Image>("BackToMenu").rectTransform;
        // UpL starts 400 above the list, and later checks expect it to stay 400 above while
        // scrolling.
        shop.UpL.localPosition = new Vector3(-50, 400, 0);
        shop.creditCount = Level.UI<Text>("CreditCount");
        shop.audioSource = shop.gameObject.AddComponent<AudioSource>();
        shop.menuClip = new AudioClip();
        shop.notEnoughMoneyClip = new AudioClip();
    }

    Transform Entry(int skin) => shop.AllPriseList[skin - 1].transform;

    void AssertCheckMarkOn(Transform entry)
    {
        // The last child must be the mark; an entry still holding its coin also ends with an
        // Image, but the coin's local position fails the zero check.
        var mark = entry.GetChild(entry.childCount - 1);
        Assert.NotNull(mark.GetComponent<Image>());
        Assert.Equal(Vector3.one, mark.localScale);
        Assert.Equal(Vector3.zero, mark.localPosition);
    }

    [Fact]
    public void OpenShowsCreditsOwnedSkinsAndCheckMark()
    {
        // Music 1 must mute the audio; owning skin 2 leaves that entry one child, the mark, while
        // entry 1 keeps price and coin.
        PlayerPrefs.SetInt("Credits", 500);
        PlayerPrefs.SetInt("Music", 1);
        PlayerPrefs.SetInt("Skin_2", 1);
        PlayerPrefs.SetInt("Skin", 2);
        Engine.Run();
        Assert.Equal("500", shop.creditCount.text);
        Assert.True(shop.audioSource.mute);
        Assert.Equal(1, Entry(2).childCount);
        Assert.Same(shop.AllSkins[1], shop.AllPriseList[1].sprite);
        AssertCheckMarkOn(Entry(2));
        Assert.Equal(2, Entry(1).childCount);
    }

    [Fact]
    public void PurchaseBuysWithEnoughCreditsAndOtherwisePlaysNotEnough()
    {
        PlayerPrefs.SetInt("Credits", 250);
        Engine.Run();
        shop.PurchaseSkin(1);
        Engine.Run();
        Assert.Equal(150, PlayerPrefs.GetInt("Credits"));
        Assert.Equal("150", shop.creditCount.text);
        Assert.Equal(1, PlayerPrefs.GetInt("Skin_1"));
        Assert.Equal(1, PlayerPrefs.GetInt("Skin"));
        Assert.Same(shop.AllSkins[0], shop.AllPriseList[0].sprite);
        Assert.Equal(1, Entry(1).childCount);
        AssertCheckMarkOn(Entry(1));

        // Skin 3 costs 300, more than the 150 left: only the not-enough clip plays and nothing
        // else changes.
        shop.PurchaseSkin(3);
        Engine.Run();
        Assert.Same(shop.notEnoughMoneyClip, shop.audioSource.clip);
        Assert.True(shop.audioSource.isPlaying);
        Assert.Equal(150, PlayerPrefs.GetInt("Credits"));
        Assert.Equal(0, PlayerPrefs.GetInt("Skin_3"));
        Assert.Equal(1, PlayerPrefs.GetInt("Skin"));
        Assert.Equal(2, Entry(3).childCount);
    }

    [Fact]
    public void StandartSkinMovesCheckMarkToStandart()
    {
        PlayerPrefs.SetInt("Skin_1", 1);
        PlayerPrefs.SetInt("Skin", 1);
        Engine.Run();
        shop.StandartSkin();
        Assert.Equal(0, PlayerPrefs.GetInt("Skin"));
        AssertCheckMarkOn(shop.standart.transform);
        Assert.Equal(0, Entry(1).childCount);
    }

    /// <summary>
    /// GetMouseButtonDown is true only in the first of these frames, as Run stores the held state
    /// at each frame's end.
    /// </summary>
    void Drag(params float[] ys)
    {
        Input.mouseHeld = true;
        foreach (var y in ys)
        {
            Input.mousePosition = new Vector3(0, y, 0);
            Engine.Run();
        }
    }

    [Fact]
    public void DragScrollsIgnoresTapsAndStopsAtTop()
    {
        PlayerPrefs.SetInt("Credits", 500);
        // After thirty held frames without movement a purchase is still accepted.
        Drag(Enumerable.Repeat(300f, 30).ToArray());
        shop.PurchaseSkin(1);
        Assert.Equal(1, PlayerPrefs.GetInt("Skin_1"));
        Input.mouseHeld = false;
        Engine.Run();
        // After a release, moving 0 to 40 leaves the list at 0; going on to 60 and 100 moves it to
        // 40, with UpL at 440.
        Drag(0, 40);
        Assert.Equal(0, shop.skins.localPosition.y);
        Drag(60, 100);
        Assert.Equal(40, shop.skins.localPosition.y);
        Assert.Equal(440, shop.UpL.localPosition.y);
        // Mid-drag the purchase is refused although 400 credits cover skin 2's 200.
        shop.PurchaseSkin(2);
        Assert.Equal(0, PlayerPrefs.GetInt("Skin_2"));

        Input.mouseHeld = false;
        Engine.Run();
        // After release the list keeps moving up and within 300 frames (6 s) stops at sH, with UpL
        // at sH + 400.
        Assert.True(shop.skins.localPosition.y > 40);
        Engine.Run(300);
        Assert.Equal(shop.sH, shop.skins.localPosition.y);
        Assert.Equal(shop.sH + 400, shop.UpL.localPosition.y);
    }

    [Fact]
    public void DragBelowStartSnapsBack()
    {
        Drag(100, 30, 0);
        Assert.Equal(Vector3.zero, shop.skins.localPosition);
        Assert.Equal(new Vector3(-50, 400, 0), shop.UpL.localPosition);
    }

    [Fact]
    public void BackToMenuLoadsMenuAfterHalfASecond()
    {
        Engine.Run();
        // The menu clip plays at once; the scene changes between 20 frames (0.4 s) and 30 frames
        // (0.6 s) later.
        shop.BackToMenu();
        Assert.Same(shop.menuClip, shop.audioSource.clip);
        Assert.True(shop.audioSource.isPlaying);
        Engine.Run(20);
        Assert.Equal("Shop", SceneManager.GetActiveScene().name);
        Engine.Run(10);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }
}

public class MusicAndStatisticTests : EngineTest
{
    [Fact]
    public void OneSoundsObjectLivesAcrossScenes()
    {
        // Out of the scene, the prefab's SoundScript gets no Awake or Start until it is copied.
        var prefab = Engine.Prefab(new GameObject("Sounds prefab"));
        prefab.AddComponent<SoundScript>();
        void LoadMusic()
        {
            var music = new GameObject("Music");
            // Inactive, so the wake in AddComponent skips SoundDontDestroy until soundsGameObject
            // is set; SetActive(true) then wakes it.
            music.SetActive(false);
            music.AddComponent<SoundDontDestroy>().soundsGameObject = prefab;
            music.SetActive(true);
            Engine.Run();
        }
        LoadMusic();
        var sounds = GameObject.Find("Sounds");
        Assert.Equal("Music", sounds.transform.parent.gameObject.name);

        // A second Music object and a hand-made Sounds must still leave the first Sounds as the
        // only one.
        SceneManager.LoadScene("2");
        LoadMusic();
        new GameObject("Sounds").AddComponent<SoundScript>();
        Engine.Run();
        Assert.Same(sounds, Engine.objects.Single(o => o.name == "Sounds"));
    }

    [Fact]
    public void StatisticSendsGameOverWithCreditsAndLanguage()
    {
        PlayerPrefs.SetInt("Credits", 300);
        PlayerPrefs.SetString("Language", "Rus");
        new GameObject("Statistic").AddComponent<StatisticScript>();
        Engine.Run();
        // Reset does not clear Analytics.events, so only the last event is read.
        var sent = Analytics.events.Last();
        Assert.Equal("gameOver", sent.name);
        Assert.Equal(300, sent.data["Credits"]);
        Assert.Equal("Rus", sent.data["Language"]);
    }
}
