/*
 * Drives the slot-machine player only through its text commands, each test starting from a fresh
 * temporary folder and prefs file. `Program.Start` and `Program.Run` act on static state that all
 * tests share, which is why test parallelization is switched off for the assembly. The `Pick`
 * helper queues a file path on standard input before issuing the command that reads it. `Picture`
 * and `Song` write the input files into the temporary folder. Calling `Game` a second time within
 * one test restarts the player against the same prefs file, which is how the reload tests check
 * that saved data comes back.
 */
using System;
using System.IO;
using System.Linq;
using StbImageWriteSharp;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job driven through the start's commands, on a fresh player and prefs file.</summary>
public class JobTests : IDisposable
{
	/// <summary>
	/// Each test gets its own folder, and the prefs file, pictures and songs are all written inside
	/// it.
	/// </summary>
	readonly string dir = Directory.CreateTempSubdirectory().FullName;

	/// <summary>
	/// Pointing `PlayerPrefs` at a new file means no saved key from an earlier test is visible.
	/// </summary>
	public JobTests() { PlayerPrefs.file = Path.Combine(dir, "prefs.txt"); }
	/// <summary>
	/// Standard input is reset so that a path queued by `Pick` but never read cannot leak into the
	/// next test; the folder is then deleted along with everything written in it.
	/// </summary>
	public void Dispose() { Console.SetIn(new StringReader("")); Directory.Delete(dir, true); }

	/// <summary>Starts the player and goes through the intro to scene 1.</summary>
	static void Game()
	{
		Program.Start();
		Program.Run("skip");
		Program.Run("wait 3");
	}
	/// <summary>
	/// The path and a newline go on standard input first, because the command reads its file choice
	/// from there; an empty path stands for a cancelled choice.
	/// </summary>
	static void Pick(string command, string path)
	{
		Console.SetIn(new StringReader(path + "\n"));
		Program.Run(command);
	}
	/// <summary>
	/// Builds RGBA pixels where every fourth byte, the red channel, is `red` and all other bytes
	/// are 255. For example, a 2×1 picture with red 200 gives 200,255,255,255,200,255,255,255.
	/// </summary>
	string Picture(string name, int width, int height, byte red)
	{
		string path = Path.Combine(dir, name);
		byte[] data = Enumerable.Range(0, width * height * 4).Select(i => i % 4 == 0 ? red : (byte)255).ToArray();
		using var stream = File.Create(path);
		var writer = new ImageWriter();
		// The BMP check ignores case, so `RED.BMP` is written as BMP; any name that matches
		// neither BMP nor JPG is written as PNG.
		if (name.ToLowerInvariant().EndsWith(".bmp")) writer.WriteBmp(data, width, height, ColorComponents.RedGreenBlueAlpha, stream);
		else if (name.EndsWith(".jpg")) writer.WriteJpg(data, width, height, ColorComponents.RedGreenBlueAlpha, stream, 100);
		else writer.WritePng(data, width, height, ColorComponents.RedGreenBlueAlpha, stream);
		return path;
	}
	string Song(string name)
	{
		string path = Path.Combine(dir, name);
		// The tests only use the name and path of this file, so 64 bytes are enough.
		File.WriteAllBytes(path, new byte[64]);
		return path;
	}
	static Sprite Icon(int i) { return Program.slot.slotIcons[i].iconSprite; }

	[Theory]
	[InlineData("red.png", 2)]
	[InlineData("red.bmp", 5)]
	[InlineData("RED.BMP", 7)]
	public void ReplacedIconIsScaledShownAndSaved(string file, int icon)
	{
		Game();
		string path = Picture(file, 100, 80, 200);
		Pick("icon " + icon, path);
		// A 100×80 picture comes back as 400×300, so icons are scaled to a fixed size whatever the
		// source size.
		Assert.Equal((400, 300), (Icon(icon).texture.width, Icon(icon).texture.height));
		// Byte 0 of the scaled texture must still be the red value written into the source.
		Assert.Equal(200, Icon(icon).texture.GetRawTextureData()[0]);
		Assert.Same(Icon(icon), Program.clickChangeImage.CollectionofSprite[icon].sprite);
		// The prefs hold the picture's path rather than its pixels, under `ImageData` followed by
		// the icon index.
		Assert.Equal(path, PlayerPrefs.GetString("ImageData" + icon));
	}

	[Fact]
	public void CancelledOrMissingIconChangesNothing()
	{
		Game();
		// An empty answer and a path to a file that does not exist must both leave icon 1 at its
		// default and save nothing.
		Pick("icon 1", "");
		Pick("icon 1", Path.Combine(dir, "gone.png"));
		Assert.Equal("icon1", Icon(1).name);
		Assert.False(PlayerPrefs.HasKey("ImageData1"));
	}

	[Theory]
	[InlineData(".jpg")]
	[InlineData(".bmp")]
	public void BackgroundNeedsAtLeast512AndTakesTheOldSize(string type)
	{
		Game();
		// The 600×300 picture is rejected because its height is under 512, so the size warning
		// section is shown instead.
		Pick("background", Picture("small" + type, 600, 300, 10));
		Assert.True(Program.clickChangeImage.PixelDefineSection.activeSelf);
		Assert.Equal("background", Program.changeValue.BackGroundImage.sprite.name);
		Assert.False(PlayerPrefs.HasKey("ImageData12"));
		// At 600×600 the picture is accepted and then scaled to 1024×768; the background is saved
		// under key 12.
		string path = Picture("big" + type, 600, 600, 10);
		Pick("background", path);
		Sprite background = Program.changeValue.BackGroundImage.sprite;
		Assert.Equal((1024, 768), (background.texture.width, background.texture.height));
		Assert.Same(background, Program.clickChangeImage.GameBackground.sprite);
		Assert.Equal(path, PlayerPrefs.GetString("ImageData12"));
	}

	[Fact]
	public void ClosingRefreshesTheReelsOnlyAfterAChange()
	{
		Game();
		// Clearing the reel shows whether closing the panel rewrites the reels: with no change, it
		// stays null.
		Program.slot.reels[0].sprite = null;
		Program.Run("close");
		Assert.Null(Program.slot.reels[0].sprite);
		Program.Run("open");
		Pick("icon 0", Picture("a.png", 10, 10, 1));
		Program.Run("close");
		Assert.False(Program.clickChangeImage.ObjectTovisible.activeSelf);
		Assert.Same(Icon(0), Program.slot.reels[0].sprite);
		Program.Run("open");
		Assert.True(Program.clickChangeImage.ObjectTovisible.activeSelf);
	}

	[Fact]
	public void SavedImagesComeBackOnTheNextStart()
	{
		Game();
		Pick("icon 3", Picture("a.png", 10, 10, 77));
		Pick("background", Picture("big.png", 512, 512, 88));
		// This second start reuses the same prefs file, so the saved paths must load again.
		Game();
		Assert.Equal(77, Icon(3).texture.GetRawTextureData()[0]);
		Assert.Equal(88, Program.changeValue.BackGroundImage.sprite.texture.GetRawTextureData()[0]);
		Program.Run("preview");
		Assert.Equal(77, Program.preview.InformImage[3].sprite.texture.GetRawTextureData()[0]);
	}

	[Fact]
	public void PreviewShowsChangesAndDefaults()
	{
		Game();
		Program.Run("preview");
		Assert.True(Program.preview.Panelset.activeSelf && Program.preview.Panelsets.activeSelf);
		Pick("icon 4", Picture("a.png", 10, 10, 1));
		Assert.Same(Icon(4), Program.preview.InformImage[4].sprite);
		// `defaults` puts the preview slot back to the original `icon4` sprite.
		Program.Run("defaults");
		Assert.Equal("icon4", Program.preview.InformImage[4].sprite.name);
		Program.Run("exitpreview");
		Assert.False(Program.preview.Panelset.activeSelf || Program.preview.Panelsets.activeSelf);
	}

	[Fact]
	public void ResetRestoresImagesAndDeletesTheSaves()
	{
		Game();
		Program.Run("preview");
		Pick("icon 6", Picture("a.png", 10, 10, 1));
		Pick("background", Picture("big.png", 512, 512, 2));
		Program.Run("reset");
		Assert.Equal("icon6", Icon(6).name);
		Assert.Equal("icon6", Program.preview.InformImage[6].sprite.name);
		Assert.Equal("background", Program.changeValue.BackGroundImage.sprite.name);
		Assert.False(PlayerPrefs.HasKey("ImageData6") || PlayerPrefs.HasKey("ImageData12"));
		// Besides the images and their keys, reset also brings the `loadThesave` flag back to 0.
		Assert.Equal(0, PlayerPrefs.GetInt("loadThesave"));
	}

	[Fact]
	public void ReplacedSoundGoesToItsFieldAndButton()
	{
		Game();
		Program.Run("sounds");
		string path = Song("song.wav");
		// Slot 3 maps to the background music, and slot 20 maps to the fifth reel-spin clip. Slot
		// 4 gets an empty answer and so keeps `featuredMusic`.
		Pick("sound 3", path);
		Pick("sound 20", Song("spin.ogg"));
		Pick("sound 4", "");
		Assert.Equal("song", Program.soundMaster.bkgMusic.name);
		Assert.Same(Program.soundMaster.bkgMusic, Program.soundMaster.aSbkg.clip);
		Assert.Equal("spin", Program.soundMaster.reelSpin[4].name);
		Assert.Equal("featuredMusic", Program.soundMaster.featuredMusic.name);
		Assert.Equal("song.wav", Program.clickChangeSound.SoundTextCollectionChangeFile[3].text);
		// After a change the slot's browse button is green, and its label shows the file name.
		Assert.Equal(1f, Program.clickChangeSound.ButtonClipsBrowser[3].color.g);
		Assert.Equal(path, PlayerPrefs.GetString("AudioSaveFile3"));
		Assert.False(PlayerPrefs.HasKey("AudioSaveFile4"));
	}

	[Fact]
	public void PreviewPlaysAndStopsOnlyLoadedSlots()
	{
		Game();
		Program.Run("sounds");
		Pick("sound 7", Song("coins.mp3"));
		var source = Program.clickChangeSound.ASource;
		// Slot 5 has no loaded clip, so `play` does nothing there.
		Program.Run("play 5");
		Assert.False(source.isPlaying);
		Program.Run("play 7");
		Assert.Equal("coins", source.clip.name);
		Assert.True(source.isPlaying);
		Assert.Equal(new[] { 7 }, Enumerable.Range(0, 21).Where(i => Program.clickChangeSound.pauseButton[i].activeSelf));
		// A second `play` on the same slot stops it and hides every pause button.
		Program.Run("play 7");
		Assert.False(source.isPlaying);
		Assert.DoesNotContain(Program.clickChangeSound.pauseButton, p => p.activeSelf);
	}

	[Fact]
	public void OpenSoundPanelSilencesTheGameUnlessActive()
	{
		Game();
		var music = Program.soundMaster.aSbkg;
		Program.Run("sounds");
		Assert.False(music.isPlaying);
		Program.Run("closesounds");
		Assert.True(music.isPlaying);
		// With `isactive` set, opening the panel leaves the background music playing.
		Program.clickChangeSound.isactive = true;
		Program.Run("sounds");
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void SavedSoundsComeBackOnTheNextStart()
	{
		Game();
		Program.Run("sounds");
		Pick("sound 0", Song("click.wav"));
		Game();
		// The check runs after a 0.1 s wait, once the saved clip has been read back into
		// `menuClick`.
		Program.Run("wait 0.1");
		Assert.Equal("click", Program.soundMaster.menuClick.name);
		Assert.Equal("click.wav", Program.clickChangeSound.SoundTextCollectionChangeFile[0].text);
	}

	[Fact]
	public void SoundResetRestoresTheOriginals()
	{
		Game();
		Program.Run("sounds");
		Pick("sound 16", Song("spin.wav"));
		Program.Run("play 16");
		Program.Run("resetsounds");
		// Slot 16 maps to the first reel-spin clip, which reset restores as `reelSpin0`.
		Assert.Equal("reelSpin0", Program.soundMaster.reelSpin[0].name);
		Assert.Equal("Not Changed", Program.clickChangeSound.SoundTextCollectionChangeFile[16].text);
		Assert.False(PlayerPrefs.HasKey("AudioSaveFile16"));
		Assert.False(Program.clickChangeSound.ASource.isPlaying);
	}

	[Fact]
	public void IntroVideoThenSplashLoadsScene1()
	{
		Program.Start();
		Assert.True(Program.videoManager.VideoPanel.activeSelf);
		// The intro lasts 5 s and is followed by the loading page; about 2 s after that, scene 1
		// is active.
		Program.Run("wait 5.2");
		Assert.True(Program.loadingPage.activeSelf);
		Program.Run("wait 2.1");
		Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
		Assert.True(Program.loadingPage && !Program.loadingPage.activeSelf);
		// Unity objects compare false once destroyed, so this checks that the video manager is
		// gone after the load.
		Assert.False(Program.videoManager);
	}

	[Fact]
	public void IntroQuitsWhenNotGoingOn()
	{
		Program.Start();
		// With `GoToNextLevel` off, the end of the video and escape both quit without showing the
		// loading page.
		Program.videoManager.GoToNextLevel = false;
		Program.Run("wait 5.2");
		Assert.True(Application.quit);
		Assert.False(Program.loadingPage.activeSelf);
		Program.Start();
		Program.videoManager.GoToNextLevel = false;
		Program.Run("escape");
		Assert.True(Application.quit);
		Assert.False(Program.loadingPage.activeSelf);
	}

	[Fact]
	public void EscapeSkipsOnlyOnce()
	{
		Program.Start();
		Program.Run("escape");
		Assert.True(Program.loadingPage.activeSelf);
		Program.loadingPage.SetActive(false);
		// The second escape must not bring the loading page back.
		Program.Run("escape");
		Assert.False(Program.loadingPage.activeSelf);
	}

	[Fact]
	public void CreatorSpawnsAndKeepsOneInstance()
	{
		Game();
		var first = Creator.Instance;
		var second = new GameObject("Creator 2").AddComponent<Creator>();
		// Spawning destroys the extra `Creator`, so `Instance` still holds the first one.
		Program.Run("spawn");
		Assert.False(second.gameObject);
		Assert.Same(first, Creator.Instance);
		var (copy, sprite, withMaterial) = (Program.spawned[0], Program.spawned[1].GetComponent<SpriteRenderer>(), Program.spawned[2].GetComponent<SpriteRenderer>());
		Assert.Same(Program.spawnParent.transform, copy.transform.parent);
		Assert.Equal((1f, 2f, 2f), (copy.transform.position.x, copy.transform.position.y, copy.transform.lossyScale.x));
		Assert.Equal(("coin", 5, -1f), (sprite.sprite.name, sprite.sortingOrder, sprite.transform.position.x));
		Assert.Equal(("glow", 1, 6), (withMaterial.material.name, withMaterial.sortingLayerID, withMaterial.sortingOrder));
		// With 0 as its last argument, this copy must survive the 3 s wait, while the copy spawned
		// by the command is destroyed.
		var kept = Creator.InstantiatePrefabAtPosition(Program.coinPrefab, null, Vector3.one, 0f);
		Program.Run("wait 3");
		Assert.False(copy);
		Assert.True(kept);
		Assert.Null(Creator.InstantiatePrefabAtPosition(null, null, Vector3.one, 1f));
	}

	[Fact]
	public void LevelBarFollowsFill()
	{
		Game();
		// With a fill of 0.25, the bar's anchored x is expected at -150.
		Program.Run("fill 0.25");
		Assert.Equal(-150f, ((RectTransform)Program.levelBar.transform).anchoredPosition.x);
	}

	[Fact]
	public void MiniGameLogsItsStart()
	{
		Game();
		var output = new StringWriter();
		var console = Console.Out;
		// Console output is captured while the command runs and restored before the check, so a
		// failed assert does not leave output redirected.
		Console.SetOut(output);
		Program.Run("minigame");
		Console.SetOut(console);
		Assert.Contains("Mini game start", output.ToString());
	}
}
