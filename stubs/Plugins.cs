/*
 * Stand-ins for the plug-ins that src/ calls: the SFB file picker (reads the chosen path as a line
 * on standard input), the B83 BMP loader (hands decoding to StbImageSharp) and the slot game's Mkey
 * controllers (icons shown on reels, and the clips of the game's sounds).
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SFB
{
	public struct ExtensionFilter
	{
		public string Name;
		public string[] Extensions;
		public ExtensionFilter(string filterName, params string[] filterExtensions)
		{
			Name = filterName;
			Extensions = filterExtensions;
		}
	}

	public static class StandaloneFileBrowser
	{
		/// <summary>An empty line, the end of input or a file of another type is a cancel.</summary>
		public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
		{
			string[] types = extensions.SelectMany(e => e.Extensions).ToArray();
			Console.WriteLine(title + " (" + string.Join(", ", types) + "), empty line cancels:");
			string line = Console.In.ReadLine()?.Trim();
			if (string.IsNullOrEmpty(line) || !types.Contains(Path.GetExtension(line).TrimStart('.').ToLowerInvariant()))
				return new string[0];
			return new[] { line };
		}
	}
}

namespace B83.Image.BMP
{
	public class BMPImage
	{
		internal byte[] data;
		public Texture2D ToTexture2D() { return Texture2D.Decode(data); }
	}

	public class BMPLoader
	{
		public BMPImage LoadBMP(string path) { return new BMPImage { data = File.ReadAllBytes(path) }; }
	}
}

namespace Mkey
{
	public class SlotIcon
	{
		public Sprite iconSprite;
	}

	public class SlotController : MonoBehaviour
	{
		public static SlotController Instance;
		public SlotIcon[] slotIcons;
		/// <summary>The shown reel symbols, one per icon.</summary>
		public SpriteRenderer[] reels;
		void Awake() { Instance = this; }
		public void Refreshslots()
		{
			for (int i = 0; i < reels.Length; i++) reels[i].sprite = slotIcons[i % slotIcons.Length].iconSprite;
		}
	}

	public class SoundMasterController : MonoBehaviour
	{
		public AudioClip menuClick, menuPopup, menuCheck, bkgMusic, featuredMusic, featuredBuzz, scatter, winCoins3, winCoins4, winCoins5, bigWin, slotRotation, clickCredit, clickCollect, winFreeSpin, slotLastSpinSound;
		public AudioClip[] reelSpin = new AudioClip[5];
		public AudioSource aSbkg;
	}
}
