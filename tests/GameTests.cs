/*
 * Plays the example game through typed commands and checks the text state that World returns after
 * each one, with assertions on substrings of that dump. The static scripts hold reusable command
 * sequences: a walk to Mira, a walk from Mira to the cellar, Mira's lamp talk and Tom's talk.
 * Tests chain these scripts with Concat and Append. Heard empties the audio record of the dialogue
 * system's voices, so each check counts only the sounds played since the last call. Tests run one
 * at a time because every test restarts the same global world and its singletons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dialogues;
using Inventories;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's world with the commands a player types.
public class GameTests
{
	/// <summary>
	/// Walks right for one second and stops, which leaves the player overlapping Mira. Other
	/// scripts start from that spot.
	/// </summary>
	static readonly string[] toMira = { "move 1 0", "wait 1", "move 0 0" };
	/// <summary>
	/// Assumes the player starts at Mira. The player walks left to the door and opens it, waits out
	/// the fade, then walks diagonally up to Tom in the cellar.
	/// </summary>
	static readonly string[] toCellarFromMira = { "move -1 0", "wait 2.2", "move 0 0", "press e", "wait 0.7", "move 1 1", "wait 0.64", "move 0 0" };
	/// <summary>
	/// Opens Mira's talk, accepts the lamp and pages through the remaining screens until the box
	/// has slid out.
	/// </summary>
	static readonly string[] lampTalk = { "press e", "wait 0.4", "press space", "wait 0.1", "click Yes, please", "wait 0.1", "press space", "wait 0.1",
		"press space", "wait 0.1", "press space", "wait 0.1", "press space", "wait 0.4" };
	/// <summary>
	/// Stops on Tom's final screen, so a test can present an item while the talk is still open.
	/// </summary>
	static readonly string[] tomTalkToItsLastScreen = { "press e", "wait 0.4", "press space", "wait 0.1", "press space", "wait 0.1", "press space", "wait 0.1", "press space", "wait 0.1" };

	/// <summary>
	/// Aggregate keeps only the last command's output. The result is therefore the state after the
	/// whole sequence, or an empty string if no commands are given.
	/// </summary>
	static string Do(params string[] commands) => commands.Aggregate("", (_, command) => World.Do(command));

	/// <summary>
	/// Draining the record is why some tests call Heard and discard the result before measuring.
	/// </summary>
	static List<(AudioClip clip, float pitch)> Heard()
	{
		var voices = DialogueSystem.I.GetComponents<AudioSource>();
		var heard = voices.SelectMany(v => v.played).ToList();
		foreach (var v in voices) v.played.Clear();
		return heard;
	}

	[Fact]
	public void StartBringsInTheInitializationPrefabsThenTheArea()
	{
		// Passing false starts the top-down controller, and passing true starts the side-scroller.
		Assert.StartsWith("time 0.02s, scenes: Main, Village\n", World.Start(false));
		Assert.Equal("UI [Auto instantiated]", Object.FindObjectOfType<Canvas>().gameObject.name);
	}

	[Fact]
	public void TopDownWalkingFollowsTheStickAndStopsOnRelease()
	{
		World.Start(false);
		Assert.Contains("player at (1.56, 0.00), facing (1, 0)", Do("move 1 0", "wait 0.5"));
		Assert.True(Player.I.GetComponent<Animator>().GetBool("isMoving"));
		// The position stays at 1.56 after another half second with the stick released. This shows
		// the player stops on release.
		Assert.Contains("player at (1.56, 0.00), facing (1, 0)", Do("move 0 0", "wait 0.5"));
		Assert.False(Player.I.GetComponent<Animator>().GetBool("isMoving"));
	}

	[Fact]
	public void SideScrollerWalkingIsHorizontalAndFlipsTheSprite()
	{
		World.Start(true);
		// The stick's vertical part is dropped, so y stays 0 and Speed reads 1.
		Assert.Contains("player at (1.56, 0.00), facing right", Do("move 1 1", "wait 0.5"));
		Assert.Equal(1, Player.I.GetComponent<Animator>().GetFloat("Speed"));
		Assert.Contains("facing left", Do("move -1 0"));
	}

	[Fact]
	public void MarkerShowsWhileThePlayerOverlapsAndThePressInteracts()
	{
		World.Start(false);
		// Pressing e before reaching anyone opens nothing.
		Assert.DoesNotContain("dialogue box", Do("press e"));
		Assert.Contains("marker over Mira", Do(toMira));
		// Walking away ends the overlap, so the marker goes.
		Assert.DoesNotContain("marker", Do("move -1 0", "wait 0.5"));
		Assert.Contains("dialogue box", Do("move 1 0", "wait 0.5", "press e"));
	}

	[Fact]
	public void TalkTypesWithSpeechSoundsAndHoldsThePlayerTillTheBoxIsOut()
	{
		World.Start(false);
		var typing = Do("move 1 0", "wait 1", "press e", "wait 0.4");
		Assert.Contains("dialogue box at y 0\nLine: He\n", typing);
		// Every sound heard while the line is typing uses World.voice.
		Assert.All(Heard(), sound => Assert.Same(World.voice, sound.clip));
		Do("press space", "wait 0.1", "click No, thanks", "wait 0.1");
		// The press completes the line and stays on the screen; the final one ends the talk though
		// screens follow it.
		Assert.Contains("Line: Safe travels!\n", Do("press space", "wait 1"));
		// The box slides out from where it stood, on a canvas away from the world's origin.
		Assert.Contains("player at (3.06, 0.00), facing (1, 0)\ndialogue box at y -44\n", Do("press space", "wait 0.2"));
		// The slide ends within 0.4 seconds, and after that the box is gone.
		Assert.DoesNotContain("dialogue box", Do("wait 0.2"));
		// The player walks again at once, moving from 3.06 to 3.66.
		Assert.Contains("player at (3.66, 0.00)", Do("move 1 0", "wait 0.18"));
	}

	[Fact]
	public void ChoicesAreButtonsAndAClickJumpsToTheScreenTheyName()
	{
		World.Start(false);
		// Each choice appears as a button labelled with its text.
		Assert.Contains("Text: Yes, please\nText: No, thanks\n", Do(toMira.Append("press e").Append("wait 2.5").ToArray()));
		var next = Do("click No, thanks", "wait 1");
		Assert.Contains("Line: Safe travels!\n", next);
		Assert.DoesNotContain("Text: ", next);
	}

	[Fact]
	public void EveryPitchModuloThLetterSoundsInTheScreensOrElseTheCharactersRange()
	{
		World.Start(false);
		Do(toMira.Concat(lampTalk).Concat(toCellarFromMira).ToArray());
		// Discards the earlier talks' sounds, so the count below covers only Tom's first screen.
		Heard();
		Do("press e", "wait 1.5");
		var character = Heard();
		// The first screen sets no pitch, so its five letter sounds use the default voice within
		// the character's range of 0.5 to 0.8.
		Assert.Equal(5, character.Count);
		Assert.All(character, sound => Assert.InRange(sound.pitch, .5f, .8f));
		Assert.All(character, sound => Assert.Same(World.defaultVoice, sound.clip));
		Do("press space", "wait 1.5");
		Heard();
		Do("press space", "wait 1.5");
		var screen = Heard();
		// This screen has its own range, 1.2 to 1.4, and that range wins over the character's.
		Assert.Equal(9, screen.Count);
		Assert.All(screen, sound => Assert.InRange(sound.pitch, 1.2f, 1.4f));
	}

	[Fact]
	public void UnlockedItemLandsInTheInventoryWithAFadingNotification()
	{
		World.Start(false);
		Assert.Contains("Unlocked: Lamp", Do(toMira.Concat(lampTalk).ToArray()));
		Assert.Equal("Lamp", Object.FindObjectOfType<InventoryItemUi>().Item.name);
		var notification = Object.FindObjectOfType<ItemNotification>().GetComponent<CanvasGroup>();
		Do("wait 1.5");
		// At 1.5 seconds the notification is part-way through its fade. By 4 seconds it is gone.
		Assert.InRange(notification.alpha, .01f, .99f);
		Assert.DoesNotContain("Unlocked", Do("wait 2.5"));
	}

	[Fact]
	public void AnItemUnlockedTwiceGivesOneEntryAndOneNotification()
	{
		World.Start(false);
		// Running the lamp talk a second time must not duplicate the item or its notification.
		Do(toMira.Concat(lampTalk).Concat(lampTalk).ToArray());
		Assert.Single(Object.FindObjectsOfType<InventoryItemUi>());
		Assert.Single(Object.FindObjectsOfType<ItemNotification>());
	}

	[Fact]
	public void InventoryTogglesShowsTooltipsAndIgnoresClicksOutsideATalk()
	{
		World.Start(false);
		Do(toMira.Concat(lampTalk).ToArray());
		Assert.Contains("inventory: Lamp\n", Do("press i"));
		Assert.Contains("Description: Lights the way.\n", Do("hover Lamp"));
		Assert.DoesNotContain("inventory", Do("press i"));
		// Outside a talk, clicking an item does nothing and the inventory stays open.
		Do("press i", "click Lamp");
		Assert.True(Inventory.I.isOpen);
	}

	[Fact]
	public void PresentedItemGetsItsOwnResponseElseTheCatchAll()
	{
		World.Start(false);
		Do(toMira.Concat(lampTalk).Concat(toCellarFromMira).Concat(tomTalkToItsLastScreen).ToArray());
		Assert.Contains("Line: A lamp! Now I can see.\n", Do("press i", "click Lamp", "wait 1.5"));
		// Presenting an item closes the inventory.
		Assert.False(Inventory.I.isOpen);
		Do("press space", "wait 0.4");
		// The Key has no response of its own, so the catch-all line plays.
		Assert.Contains("Line: That is no use to me.\n", Do(tomTalkToItsLastScreen.Append("press i").Append("click Key").Append("wait 1.5").ToArray()));
	}

	[Fact]
	public void AnItemWithNoResponseLeavesTheTalkAsItWas()
	{
		World.Start(false);
		Do(toMira.Concat(lampTalk).ToArray());
		// Mira's opening screen has no response for the Lamp, so its line and choices stay as they
		// were, and the Yes choice still works.
		var untouched = Do("press e", "wait 2.5", "press i", "click Lamp", "wait 0.1");
		Assert.Contains("Line: Hello, traveller! Need a light?\nName: Mira\nText: Yes, please\nText: No, thanks\n", untouched);
		Assert.Contains("Line: Here, take my lamp.\n", Do("click Yes, please", "wait 1.3"));
	}

	[Fact]
	public void DoorFadesToBlackSwapsTheAreaAndPlacesThePlayer()
	{
		World.Start(false);
		// At 0.3 seconds the screen is fully black but the Village is still loaded.
		var black = Do("move -1 0", "wait 0.9", "move 0 0", "press e", "wait 0.3");
		Assert.Contains("scenes: Main, Village\n", black);
		Assert.Contains("fade 1.00", black);
		// By 0.34 seconds the Cellar has replaced the Village, and the player stands at (0, -2).
		Assert.Contains("scenes: Main, Cellar\nplayer at (0.00, -2.00)", Do("wait 0.04"));
		Assert.DoesNotContain("fade", Do("wait 0.34"));
		// The auto-instantiated UI canvas survives the area swap.
		Assert.Equal("UI [Auto instantiated]", Object.FindObjectOfType<Canvas>().gameObject.name);
	}

	[Fact]
	public void LocalSingletonFindsItsInstanceOrWarnsAndGivesNull()
	{
		World.Start(false);
		Assert.Same(Object.FindObjectOfType<GameManager>(), GameManager.I);
		// Restarts with only a scene named Empty, whose setup does nothing, so no GameManager
		// exists.
		Host.Start(new(), ("Empty", () => { }));
		var log = new StringWriter();
		// Redirects the error stream so the test can read the warning.
		Console.SetError(log);
		Assert.Null(GameManager.I);
		Assert.Contains("<b>GameManager</b>'s instance was requested but none were found", log.ToString());
	}
}
