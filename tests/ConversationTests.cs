/*
 * Plays conversations from XML files that each test writes into its own temporary resources
 * folder. It checks subtitle text, speaker colours, frame timing, state variables, option buttons,
 * inherited files, overlay fades and ambient music volume. The constructor points
 * EngineHost.resourcesPath at that folder, so each test must Write its files before calling Load.
 * Dispose puts back the saved path and culture and then deletes the folder. Timing is measured by
 * stepping one frame at a time in Lasts, and a conversation's end is seen by wrapping the
 * coroutine from Play in Watch, which sets a shared one-element flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ConversationTests : Harness, IDisposable
{
	/// <summary>
	/// A folder name unique to this test instance, so each instance reads and writes its own files;
	/// the folder is created only when Write first runs.
	/// </summary>
	readonly string resources = Path.Combine(Path.GetTempPath(), "cs-res-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Read before the constructor overwrites the static path, so Dispose can put the game's folder
	/// back.
	/// </summary>
	readonly string gameResources = EngineHost.resourcesPath;
	/// <summary>
	/// Saved because the first test switches the current culture to German.
	/// </summary>
	readonly CultureInfo culture = CultureInfo.CurrentCulture;

	public ConversationTests()
	{
		// From here on, Load reads scenes from this folder, which means from the files Write
		// creates.
		EngineHost.resourcesPath = resources;
	}

	void IDisposable.Dispose()
	{
		EngineHost.resourcesPath = gameResources;
		CultureInfo.CurrentCulture = culture;
		Directory.Delete(resources, true);
		// An explicit interface method cannot be reached by its simple name, so this call goes to
		// the other Dispose and does not recurse.
		Dispose();
	}

	/// <summary>Writes a scene's Conversations.xml (inside its root element) and English/Subtitles.xml (name=text pairs).</summary>
	void Write(string scene, string conversations, params string[] subtitles)
	{
		Directory.CreateDirectory(Path.Combine(resources, scene, "English"));
		File.WriteAllText(Path.Combine(resources, scene, "Conversations.xml"), conversations);
		// Each entry is split at its first '=': "o1= One " becomes name o1 with text " One ",
		// spaces kept. The text is inserted unescaped, so it must already be valid XML content.
		File.WriteAllText(Path.Combine(resources, scene, "English", "Subtitles.xml"), "<subtitles>" + string.Concat(subtitles.Select(s =>
			"<subtitle name=\"" + s.Split('=')[0] + "\">" + s.Substring(s.IndexOf('=') + 1) + "</subtitle>")) + "</subtitles>");
	}

	static UILabel Subtitle
	{
		get { return Scene.conversationUI.subtitleLabel; }
	}

	/// <summary>Frames for which the label keeps showing the text.</summary>
	static int Lasts(UILabel label, string text)
	{
		// Steps one frame per count while the label is enabled and still shows the text. It
		// returns 0 if the text is already gone, and it stops at 1000 so a line that never ends
		// cannot hang the test.
		int n = 0;
		for (; label.enabled && label.text == text && n < 1000; n++)
			EngineHost.Step();
		return n;
	}

	/// <summary>
	/// Yielding the coroutine waits until it finishes. The flag lives in an array because an
	/// iterator cannot take a ref parameter, and the caller polls it.
	/// </summary>
	static IEnumerator Watch(Coroutine c, bool[] done)
	{
		yield return c;
		done[0] = true;
	}

	/// <summary>Plays a conversation, clicking every frame, and returns the lines shown.</summary>
	static List<string> ClickThrough(string name)
	{
		bool[] done = { false };
		Scene.StartCoroutine(Watch(Scene.conversationUI.Play(name, "Owner"), done));
		List<string> seen = new List<string>();
		// The click flag is set again before every step, so any skippable line ends as soon as it
		// reads the click. 200 frames bound the run, and the assert fails if the conversation has
		// not finished by then.
		for (int i = 0; i < 200 && !done[0]; i++)
		{
			EngineHost.mouseButtonUp[0] = true;
			EngineHost.Step();
			// A line is recorded on each frame it is visible, so a line that stayed for several
			// frames would appear several times.
			if (Subtitle.enabled)
				seen.Add(Subtitle.text);
		}
		Assert.True(done[0]);
		return seen;
	}

	[Fact]
	public void LinesPlayInOrderInSpeakerColourForTheirDurationAndAClickSkips()
	{
		// Emma's line cannot be skipped and lasts 1.0 s, Peter Frog's has no duration, Said names
		// an audio clip, and Bye lasts 5 s but can be clicked away.
		Write("TestRoom", "<conversations><conversation name='Hello'>" +
			"<sequence speaker='Emma' text='Hi' duration='1.0' canSkip='false'/><sequence speaker='Peter Frog' text='Long'/>" +
			"<sequence text='Said' audio='Said'/><sequence text='Bye' duration='5'/>" +
			"</conversation></conversations>", "Hi=Hello there", "Long=Twelve chars", "Said=Said", "Bye=Bye");
		// A 44-byte WAV header and 8000 data bytes. The value 8000 goes at offset 28, the
		// byte-rate field in the standard WAV layout, so the clip runs one second.
		byte[] wave = new byte[44 + 8000];
		BitConverter.GetBytes(8000).CopyTo(wave, 28);
		File.WriteAllBytes(Path.Combine(resources, "TestRoom", "English", "Said.wav"), wave);
		// Under de-DE the decimal separator is a comma, so the 1.0 duration gives about 50 frames
		// only if it is read independently of the culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Load("TestRoom");
		Assert.False(Subtitle.enabled);
		// GetSubtitles resolves the conversation's text names through Subtitles.xml in sequence
		// order without playing anything.
		Assert.Equal(new[] { "Hello there", "Twelve chars", "Said", "Bye" }, Scene.conversationUI.GetSubtitles("Hello"));

		bool[] done = { false };
		Scene.StartCoroutine(Watch(Scene.conversationUI.Play("Hello", "Emma"), done));
		// Play sets the play count, keyed scene@owner:conversation/count, to 0 before the first
		// frame.
		Assert.Equal("0", Scene.state.Get("TestRoom@Emma:Hello/count"));
		EngineHost.Step();
		Assert.Equal(Color.red, Subtitle.color);
		// The click is pressed while Emma's line shows, yet canSkip='false' keeps the line up for
		// its full 49 to 51 frames.
		EngineHost.mouseButtonUp[0] = true;
		Assert.InRange(Lasts(Subtitle, "Hello there"), 49, 51);
		// The next line belongs to Peter Frog and takes his colour instead of Emma's red.
		Assert.Equal(new Color(0.1764706f, 0.34117648f, 0.6784314f, 1f), Subtitle.color);
		EngineHost.Step(3);
		// While Peter Frog speaks, the main character's animator is in its Talk state.
		Assert.True(Scene.mainCharacter.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Talk"));
		// Without a duration attribute this line still ends by itself, after 72 to 73 frames.
		Assert.InRange(Lasts(Subtitle, "Twelve chars"), 72, 73);
		Assert.InRange(Lasts(Subtitle, "Said"), 60, 61);
		// A sequence with no speaker is drawn in white.
		Assert.Equal(Color.white, Subtitle.color);
		EngineHost.Step(10);
		// Bye's five seconds are far from over after ten frames, so the coroutine has not
		// finished.
		Assert.True(Subtitle.enabled && !done[0]);
		EngineHost.mouseButtonUp[0] = true;
		// A click ends the skippable line within two frames, and that also finishes the
		// conversation.
		EngineHost.Step(2);
		Assert.False(Subtitle.enabled);
		Assert.True(done[0]);

		done[0] = false;
		// An unknown conversation finishes on the next frame, shows nothing, leaves no count
		// behind and logs no error.
		Scene.StartCoroutine(Watch(Scene.conversationUI.Play("Nope", "Emma"), done));
		EngineHost.Step();
		Assert.True(done[0]);
		Assert.False(Subtitle.enabled);
		Assert.Null(Scene.state.Get("TestRoom@Emma:Nope/count"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ConditionsOneofGotoAndStateElementsSteerTheConversation()
	{
		// Each text name maps to its upper-case form, so the shown lines read A, C and so on.
		string[] lines = { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "p", "q", "skipped", "z", "after" };
		// With x=3 and y never set, the conditions pass only for a, c, e, g, i and k, since count
		// == 0 holds on a first play. Then x is set to 7 and incremented to 8, met is defined and
		// decremented to -1, and gone is removed. Because x is 8, the goto jumps over 'skipped' to
		// z, and nothing after z is shown.
		Write("TestRoom", "<conversations><conversation name='Rules'>" +
			"<sequence text='a' condition='x == 3'/><sequence text='b' condition='x != 3'/><sequence text='c' condition='x &lt; 4'/>" +
			"<sequence text='d' condition='x > 3'/><sequence text='e' condition='x &lt;= 3 &amp;&amp; x >= 3'/><sequence text='f' condition='y'/>" +
			"<sequence text='g' condition='!y'/><sequence text='h' condition='y ;; x'/><sequence text='i' condition='y || x'/>" +
			"<sequence text='j' condition='!x == 3'/><sequence text='k' condition='count == 0'/>" +
			"<define variable='met'/><set variable='x' value='7'/><increment variable='x'/><decrement variable='met'/><undef variable='gone'/>" +
			"<oneof><sequence text='p'/><sequence text='q'/></oneof><goto where='end' condition='x == 8'/><sequence text='skipped'/>" +
			"<sequence id='end' text='z'/><goto where='exit'/><sequence text='after'/>" +
			"</conversation></conversations>", lines.Select(l => l + "=" + l.ToUpper()).ToArray());
		Load("TestRoom");
		// Set after Load and before playing. gone is defined only so the undef element has
		// something to remove.
		Scene.state.Set("x", "3");
		Scene.state.Set("gone", "1");

		List<string> seen = ClickThrough("Rules");
		Assert.Equal(new[] { "A", "C", "E", "G", "I", "K" }, seen.Take(6));
		// oneof shows one of its two sequences, and either one is accepted.
		Assert.True(seen[6] == "P" || seen[6] == "Q");
		Assert.Equal(new[] { "Z" }, seen.Skip(7));
		Assert.Equal("-1", Scene.state.Get("met"));
		Assert.Equal("8", Scene.state.Get("x"));
		Assert.False(Scene.state.IsDefined("gone"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void OptionsShowTheChoicesThatHoldAndFollowTheClickedOne()
	{
		// o2's condition fails because x is never set.
		Write("TestRoom", "<conversations><conversation name='Ask'><options>" +
			"<option text='o1' goto='a1'/><option text='o2' goto='a1' condition='x == 1'/><option text='o3' goto='a3'/><option text='o4' goto='a1'/>" +
			"<option text='o5' goto='a1'/><option text='o6' goto='a1'/><option text='o7' goto='a1'/></options>" +
			"<sequence id='a1' text='l1'/><sequence id='a3' text='l3'/>" +
			"</conversation></conversations>", "o1= One ", "o2=Two", "o3=Three", "o4=Four", "o5=Five", "o6=Six", "o7=Seven", "l1=Line one", "l3=Line three");
		Load("TestRoom");
		Scene.ambiendSoundControl = null;
		// Play is not wrapped in Watch here. It runs on its own, and the Coroutine it returns is
		// simply dropped.
		Scene.conversationUI.Play("Ask", "Owner");
		EngineHost.Step(3);
		UIButton[] buttons = Scene.conversationUI.optionButtons;
		// The buttons run from the last shown option back towards the first, and the text " One "
		// appears trimmed to One.
		Assert.Equal(new[] { "Seven", "Five", "Four", "Three", "One" }, buttons.Select(b => b.transform.FindChild("Label").GetComponent<UILabel>().text));
		Assert.All(buttons, b => Assert.True(b.gameObject.activeSelf));

		// Option3 is the fourth button, labelled Three, whose goto a3 jumps to Line three.
		Click("Option3", 3);
		Assert.All(buttons, b => Assert.False(b.gameObject.activeSelf));
		Assert.Equal("Line three", Subtitle.text);
		Assert.True(Subtitle.enabled);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ExtendsChainsConversationsAndSubtitlesAndARepeatedSubtitleIsAnError()
	{
		Write("TestBase", "<conversations><conversation name='Greet'><sequence text='b1'/></conversation>" +
			"<conversation name='Shared'><sequence text='b1'/><sequence text='r1'/></conversation></conversations>", "b1=From base");
		// TestRoom extends TestBase: its Greet replaces the base one, and its subtitle file adds
		// r1 to the base's b1.
		Write("TestRoom", "<conversations extends='TestBase'><conversation name='Greet'><sequence text='r1'/><sequence text='b1'/></conversation></conversations>", "r1=From room");
		Load("TestRoom");
		Assert.Equal(new[] { "From room", "From base" }, Scene.conversationUI.GetSubtitles("Greet"));
		// Shared exists only in the base, yet its r1 line resolves through the room's subtitles,
		// so names are looked up across the whole chain.
		Assert.Equal(new[] { "From base", "From room" }, Scene.conversationUI.GetSubtitles("Shared"));
		Assert.Empty(EngineHost.errors);

		// Defining b1 again in a file that extends TestBase is reported as an exception whose
		// message starts with the name.
		Write("TestDup", "<conversations extends='TestBase'/>", "b1=Again");
		Load("TestDup");
		Assert.Contains(EngineHost.errors, e => e.StartsWith("System.Exception: b1"));
	}

	[Fact]
	public void OverlayFadesInShowsAConversationsLinesAndFadesOut()
	{
		Write("TestRoom", "<conversations><conversation name='Intro'><sequence text='l1'/><sequence text='l2'/></conversation></conversations>",
			"l1=Long ago...", "l2=Peter woke up late.");
		Load("TestRoom");
		CSOverlayUI overlay = Levels.Make("Overlay", null, typeof(CSOverlayUI)).GetComponent<CSOverlayUI>();
		overlay.label = Levels.Make("Label", overlay.transform, typeof(UILabel)).GetComponent<UILabel>();
		overlay.background = Levels.Make("Background", overlay.transform, typeof(UITiledSprite)).GetComponent<UITiledSprite>();
		// Starts inactive, so TransitionIn has to switch it on.
		overlay.gameObject.SetActive(false);

		// Over 0.5 s the alphas rise: after 13 frames the background is partway, and after 28
		// frames both alphas are fully opaque.
		overlay.TransitionIn(0.5f);
		Assert.True(overlay.gameObject.activeSelf);
		EngineHost.Step(13);
		Assert.InRange(overlay.background.alpha, 0.2f, 0.35f);
		EngineHost.Step(15);
		Assert.Equal(1f, overlay.label.alpha);
		Assert.Equal(1f, overlay.background.alpha);

		// The longer second line stays up longer than the first, and the label is emptied after
		// the last line.
		overlay.Play("Intro");
		Assert.InRange(Lasts(overlay.label, "Long ago..."), 71, 72);
		Assert.InRange(Lasts(overlay.label, "Peter woke up late."), 104, 105);
		Assert.Equal("", overlay.label.text);

		// The fade out mirrors the fade in and then deactivates the overlay.
		overlay.TransitionOut(0.5f);
		EngineHost.Step(13);
		Assert.InRange(overlay.label.alpha, 0.2f, 0.35f);
		EngineHost.Step(15);
		Assert.Equal(0f, overlay.label.alpha);
		Assert.False(overlay.gameObject.activeSelf);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void AmbientMusicFadesOutForLinesAndInWhileOptionsWait()
	{
		Write("TestRoom", "<conversations><conversation name='Music'><sequence text='s' duration='1'/>" +
			"<options><option text='o' goto='end'/></options><sequence id='end' text='s' duration='1'/></conversation></conversations>", "s=Hm.", "o=Go on");
		Load("TestRoom");
		AudioSource music = Scene.ambiendSoundControl.audio;
		Assert.True(music.isPlaying);
		Assert.Equal(0.4f, music.volume);

		// When a spoken line starts, the music fades from 0.4 to silence within 30 frames, and
		// while the options wait it comes back to 0.4.
		Scene.conversationUI.Play("Music", "Owner");
		EngineHost.Step(10);
		Assert.InRange(music.volume, 0.1f, 0.3f);
		EngineHost.Step(20);
		Assert.Equal(0f, music.volume);
		EngineHost.Step(50);
		Assert.True(EngineHost.Find("Option0") != null);
		Assert.Equal(0.4f, music.volume, 4);

		// Choosing the option starts the last line, so the music is silent again; it returns once
		// the one-second line has ended.
		Click("Option0", 25);
		Assert.Equal(0f, music.volume);
		Assert.True(Subtitle.enabled);
		EngineHost.Step(60);
		Assert.False(Subtitle.enabled);
		Assert.Equal(0.4f, music.volume, 4);
		Assert.Empty(EngineHost.errors);
	}
}
