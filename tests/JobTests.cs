/*
 * Drives the game through Host.Run with the same command lines the console takes, then checks
 * scenes, objects and saved values. Engine and PlayerPrefs are static and shared. The constructor,
 * which xUnit runs for every test, clears saved values, puts the platform back to Android and
 * rebuilds the menu. Find and Get look objects up by name in the current scene, Play starts and
 * keeps up a round, and CaptureOutput collects console text for the tests that count sound lines.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each thing the game does, run through the start's scenes and commands.
public class JobTests
{
    public JobTests()
    {
        // Clothes saves its choices and GalleryPicture switches to LinuxPlayer, and both would
        // otherwise carry into the next test.
        PlayerPrefs.saved.Clear();
        Application.platform = RuntimePlatform.Android;
        Host.Start();
    }

    static void Run(params string[] lines) => Array.ForEach(lines, Host.Run);
    /// <summary>
    /// First throws when no object has the name and takes the earliest one when several do.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.First(o => o.name == name);
    static T Get<T>(string name) => Find(name).GetComponent<T>();

    // Starts a round with character 0, taps the meter up and keeps it there, a tap a second.
    static void Play(int scene, int taps, int seconds)
    {
        // Play(1, 6, 4) picks scene 1, taps six times in a row, then four times waits 60 frames
        // and taps once.
        Run("Menu.StartScene " + scene, "Menu.ChooseCharacter 0");
        for (int i = 0; i < taps; i++) Run("tap");
        for (int i = 0; i < seconds; i++) Run("wait 1", "tap");
    }

    static StringWriter CaptureOutput()
    {
        var output = new StringWriter();
        // Console output stays redirected to this writer, so it holds every line printed from here
        // on.
        Console.SetOut(output);
        return output;
    }

    [Fact]
    public void Menu()
    {
        Run("Menu.Custom");
        Assert.True(Find("clothesPanel").activeSelf);
        Assert.False(Find("menu").activeSelf);
        Run("Menu.OpenMenu");
        Assert.True(Find("menu").activeSelf);
        Assert.False(Find("menuButton").activeSelf);
        // StartScene only disables the canvas and shows the character panel. The scene becomes 2
        // once a character is chosen, and that choice also saves its index.
        Run("Menu.StartScene 2");
        Assert.False(Get<Canvas>("menu").enabled);
        Assert.True(Find("characterPanel").activeSelf);
        Run("Menu.ChooseCharacter 3");
        Assert.Equal((3, 2), (PlayerPrefs.GetInt("Character"), Engine.scene));
    }

    [Fact]
    public void Clothes()
    {
        Run("Menu.Custom");
        var top = Get<Image>("top");
        // Each press moves the top to its next sprite and the fourth press hides it, giving the
        // cycle top1, top2, top3, hidden.
        foreach (var sprite in new[] { "top1", "top2", "top3", null })
        {
            Run("Customize.ChangeClothes 0");
            Assert.Equal(sprite != null, top.gameObject.activeSelf);
            if (sprite != null) Assert.Equal(sprite, top.sprite.name);
        }
        // The test expects saved values 0 for the hidden top, 1 for trousers and 2 for head.
        // Reloading the menu shows them back as hidden, trousers1 and head2.
        Run("Customize.ChangeClothes 1", "Customize.ChangeClothes 2", "Customize.ChangeClothes 2", "Customize.Close");
        Assert.Equal(new[] { 0, 1, 2 }, new[] { "Lebas", "Shalvar", "Sar" }.Select(PlayerPrefs.GetInt));
        Assert.True(Find("menu").activeSelf);
        Assert.False(Find("clothesPanel").activeSelf);
        Engine.Load(0);
        Run("Menu.Custom");
        Assert.False(Find("top").activeSelf);
        Assert.Equal("trousers1", Get<Image>("trousers").sprite.name);
        Assert.Equal("head2", Get<Image>("head").sprite.name);
    }

    [Fact]
    public void GalleryPicture()
    {
        var png = Path.GetTempFileName();
        File.WriteAllBytes(png, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 1, 64, 0, 0, 0, 240 });
        // The input holds three lines: an empty one that cancels the first picker call, the path
        // for the second call, and a spare copy that must still be unread at the end.
        Console.SetIn(new StringReader("\n" + png + "\n" + png + "\n"));
        Assert.False(Get<Button>("reloadImage").interactable);
        Run("Menu.StartScene 1", "Menu.OpenGallery", "wait 0.2");
        Assert.Equal((0, ""), (Engine.scene, PlayerPrefs.GetString("PicLoacation")));
        Run("Menu.OpenGallery", "wait 0.2");
        Assert.Equal((1, "file://" + png), (Engine.scene, PlayerPrefs.GetString("PicLoacation")));
        Assert.True(Find("character4").activeSelf);
        var picture = Get<Image>("picture").sprite.texture;
        Assert.Equal((320, 240), (picture.width, picture.height));

        Engine.Load(0);
        // Reloading the menu keeps saved values, so the reload button is now interactable.
        // LoadPreviousImage then starts scene 2 with the same picture.
        Assert.True(Get<Button>("reloadImage").interactable);
        Run("Menu.StartScene 2", "Gallery.LoadPreviousImage");
        Assert.Equal(2, Engine.scene);
        Assert.Equal(320, Get<Image>("picture").sprite.texture.width);

        Engine.Load(0);
        // On a platform other than Android the gallery asks for no path, so the scene stays 0 and
        // the spare line is still in the input.
        Application.platform = RuntimePlatform.LinuxPlayer;
        Run("Menu.StartScene 1", "Menu.OpenGallery", "wait 0.2");
        Assert.Equal(0, Engine.scene);
        Assert.Equal(png, Console.In.ReadLine());
    }

    [Fact]
    public void RoundSetUp()
    {
        // Only the chosen character is shown, and its texts fill the three result Texts. The sound
        // manager gets the same clip array, which is checked by reference.
        Run("Menu.StartScene 1", "Menu.ChooseCharacter 2", "tap");
        Assert.True(Find("character2").activeSelf);
        Assert.False(Find("character0").activeSelf);
        Assert.Equal(new[] { "Player 2 wins!", "Player 2: too little", "Player 2: too much" }, new[] { "winText", "lose1Text", "loseText" }.Select(n => Get<Text>(n).text));
        Assert.Same(Get<Character_Choose>("characters").characters[2].audioClips, Get<AudioManagment>("Main Camera").audioClips);
        Assert.True(Get<Animator>("character2").speed > 0);
    }

    [Theory]
    [InlineData(6, "winText")]
    [InlineData(9, "loseText")]
    [InlineData(1, "lose1Text")]
    public void NormalRound(int taps, string shown)
    {
        // With clickPower 10, six taps aim at 60, between greenArea 40 and redArea 70, nine taps
        // aim at 90 and one tap at 10. Exactly one result text must show, and two more seconds
        // return to the menu.
        Play(1, taps, 4);
        Assert.Equal(new[] { shown }, new[] { "winText", "loseText", "lose1Text" }.Where(n => Find(n).activeSelf));
        Run("wait 2");
        Assert.Equal(0, Engine.scene);
    }

    [Fact]
    public void UltimateRound()
    {
        // In the ultimate round the start panel shows the chosen character's Name.
        Run("Menu.StartScene 2", "Menu.ChooseCharacter 1", "wait 0.1");
        Assert.Equal("Player 1", Get<Text>("startText").text);
        Run("GameManagement.DisabelText");
        Assert.False(Find("startPanel").activeSelf);
        // Ultimate turns on between 24 and 36 frames after the sixth tap, with the circle hidden
        // by then, and two seconds later the round is lost.
        Run("tap", "tap", "tap", "tap", "tap", "tap", "wait 0.4");
        Assert.False(Get<Ultimate>("Main Camera").enabled);
        Run("wait 0.2");
        Assert.True(Get<Ultimate>("Main Camera").enabled);
        Assert.False(Find("circle").activeSelf);
        Run("wait 2");
        Assert.True(Find("loseText").activeSelf);
    }

    [Fact]
    public void TapSounds()
    {
        var output = CaptureOutput();
        Run("Menu.StartScene 1", "Menu.ChooseCharacter 0");
        // Thirteen taps must print exactly three sound lines, one clip from each zone in the order
        // yellow, green, red, and nothing else.
        Run("tap", "tap", "tap", "tap", "tap", "tap", "wait 0.5", "tap", "tap", "tap", "tap", "wait 0.5", "tap");
        Assert.Matches(@"^sound: yellow[12]\s+sound: green[12]\s+sound: red[12]\s+$", output.ToString());
    }

    [Fact]
    public void Pause()
    {
        // While the game is paused, a second of frames and a tap leave both fills unchanged. After
        // Resume the field drains and the circle grows, and Exit from the pause menu must load the
        // menu with time scale 1.
        Run("Menu.StartScene 1", "Menu.ChooseCharacter 0", "tap", "tap", "tap", "wait 1", "GameManagement.Puase");
        var (field, circle) = (Get<Image>("field"), Get<Image>("circle"));
        var frozen = (field.fillAmount, circle.fillAmount);
        Run("wait 1", "tap");
        Assert.Equal(frozen, (field.fillAmount, circle.fillAmount));
        Assert.True(Find("pauseMenu").activeSelf);
        Run("GameManagement.Resume", "wait 0.5");
        Assert.True(field.fillAmount < frozen.Item1 && circle.fillAmount > frozen.Item2);
        Run("GameManagement.Puase", "GameManagement.Exit");
        Assert.Equal((0, 1f), (Engine.scene, Time.timeScale));
    }

    [Fact]
    public void Mute()
    {
        var output = CaptureOutput();
        Run("Menu.StartScene 1", "Menu.ChooseCharacter 0", "tap");
        var sounds = Get<AudioSource>("Main Camera");
        Assert.True(sounds.isPlaying);
        Run("GameManagement.Mute");
        Assert.False(sounds.isPlaying);
        // Mute carries into the next round: the muted button shows there, and its tap makes no
        // sound.
        Run("GameManagement.Exit", "Menu.StartScene 2", "Menu.ChooseCharacter 0", "tap");
        Assert.False(Find("muteButton").activeSelf);
        Assert.True(Find("mutedButton").activeSelf);
        // Splitting on "sound:" counts the sound lines only because nothing is printed before the
        // first one, which here is the first round's tap.
        Assert.Single(output.ToString().Split("sound:", StringSplitOptions.RemoveEmptyEntries));
        Run("GameManagement.UnMute", "tap");
        Assert.True(Find("muteButton").activeSelf);
        Assert.Equal(2, output.ToString().Split("sound:", StringSplitOptions.RemoveEmptyEntries).Length);
    }
}
