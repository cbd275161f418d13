// The start: plays the Unity player's part for the game. It builds the assets, prefabs and scenes in
// code (art and sounds are blank placeholders), runs the frame loop, turns the commands read from
// standard input into device input and prints what a player would see after each.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Dialogues;
using Interactables;
using Inventories;
using Movement;
using NativeSerializableDictionary;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class World
{
	public static AudioClip voice, defaultVoice;
	public static InventoryItem lamp, key;
	static UIMarker marker;
	static Image fade;
	static bool side;
	static IPointerExitHandler hovered;

	public static void Main(string[] args)
	{
		Console.WriteLine(Start(args.Contains("side")));
		for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine("> " + line + "\n" + Do(line));
	}

	public static string Start(bool sideScroller)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		(side, hovered, voice, defaultVoice) = (sideScroller, null, new AudioClip(), new AudioClip());
		var mira = new Character().Set("name", "Mira", "speechSound", voice);
		var tom = new Character().Set("name", "Tom", "pitchModulo", 3, "minPitch", .5f, "maxPitch", .8f);
		lamp = new InventoryItem().Set("name", "Lamp", "description", "Lights the way.");
		key = new InventoryItem().Set("name", "Key", "description", "An old iron key.");
		var villageTalk = Talk(new SerializableDictionary<InventoryItem, Dialogue.Interaction>(),
			Screen("hello", mira, "Hello, traveller! Need a light?", choices: new[] { Choice("Yes, please", "lamp"), Choice("No, thanks", "bye") }),
			Screen("bye", mira, "Safe travels!", final: true),
			Screen("lamp", mira, "Here, take my lamp.", item: lamp),
			Screen("end", mira, "Mind the cellar stairs.", final: true));
		var answers = new SerializableDictionary<InventoryItem, Dialogue.Interaction>();
		answers[lamp] = new Dialogue.Interaction().Set("screens", new[] { Screen("light", tom, "A lamp! Now I can see.", final: true) });
		answers[null] = new Dialogue.Interaction().Set("screens", new[] { Screen("no", tom, "That is no use to me.") });
		var cellarTalk = Talk(answers, Screen("dark", tom, "Who goes there?"), Screen("gift", tom, "Take this key.", item: key),
			Screen("ask", tom, "Show me something.", pitchModulo: 2, minPitch: 1.2f, maxPitch: 1.4f));

		marker = New("Marker").AddComponent<SpriteRenderer>().gameObject.AddComponent<UIMarker>();
		var choice = New("Choice");
		var choiceButton = choice.AddComponent<ChoiceButton>().Set("text", Text("Text", choice), "button", choice.AddComponent<Button>());
		var entry = New("Item");
		entry.AddComponent<Image>();
		entry.AddComponent<Button>();
		var tooltip = New("Tooltip", entry);
		tooltip.SetActive(false);
		var entryUi = entry.AddComponent<InventoryItemUi>().Set("tooltip", tooltip, "nameText", Text("Name", tooltip), "descriptionText", Text("Description", tooltip));
		var note = New("Notification");
		note.AddComponent<CanvasGroup>();
		note.AddComponent<AudioSource>().clip = new AudioClip();
		var notification = note.AddComponent<ItemNotification>().Set("image", New("Icon", note).AddComponent<Image>(), "nameText", Text("Unlocked", note));

		var ui = New("UI");
		ui.AddComponent<Canvas>();
		// An overlay canvas sits at the middle of the screen, as Unity places it.
		ui.transform.position = new(960, 540);
		var box = New("Dialogue box", ui);
		box.AddComponent<AudioSource>();
		box.AddComponent<AudioSource>();
		var panel = New("Panel", box);
		box.AddComponent<DialogueSystem>().Set("choicePrefab", choiceButton, "panel", panel.transform, "text", Text("Line", panel), "nameText", Text("Name", panel),
			"choicesContainer", New("Choices", panel).transform, "letterDelay", .05f, "defaultSpeechSound", defaultVoice);
		var inventory = New("Inventory", ui);
		var group = inventory.AddComponent<CanvasGroup>();
		(group.alpha, group.interactable, group.blocksRaycasts) = (0, false, false);
		inventory.AddComponent<Inventory>().Set("itemNotification", notification, "itemPrefab", entryUi, "itemsContainer", New("Items", inventory).transform);

		Host.Start(new() { ["Initialization"] = new Object[] { ui } }, ("Main", () =>
		{
			var player = New("Player");
			player.tag = "Player";
			player.AddComponent<Rigidbody2D>();
			player.AddComponent<Collider2D>();
			player.AddComponent<Animator>();
			player.AddComponent<SpriteRenderer>();
			if (side) player.AddComponent<SideScrollerMovement>().Set("speed", 3f);
			else player.AddComponent<TopDownMovement>().Set("speed", 3f);
			player.AddComponent<Player>();
			var manager = New("GameManager");
			var black = New("Fade", manager);
			black.SetActive(false);
			fade = black.AddComponent<Image>();
			manager.AddComponent<GameManager>().Set("blackFade", fade);
		}), ("Village", () =>
		{
			Spot("Mira", new(4, 0)).AddComponent<DialogueInteractable>().Set("markerPrefab", marker, "dialogue", villageTalk);
			Door("Cellar door", new(-4, 0), "Cellar", new(0, -2));
		}), ("Cellar", () =>
		{
			Spot("Tom", new(3, 0)).AddComponent<DialogueInteractable>().Set("markerPrefab", marker, "dialogue", cellarTalk);
			Door("Village door", new(0, -3), "Village", new(-3, 0));
		}));
		Host.Run(Host.deltaTime);
		return Show();
	}

	// One command; the game then runs a frame (a wait runs its seconds) and what shows is returned.
	public static string Do(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var text = string.Join(' ', words.Skip(1));
		float x = 0, y = 0, seconds = Host.deltaTime;
		switch (words.FirstOrDefault())
		{
			case "move" when words.Length == 3 && float.TryParse(words[1], out x) && float.TryParse(words[2], out y):
				InputAction.Actuate("<Gamepad>/leftStick", new(x, y));
				break;
			case "press" when words.Length == 2 && words[1] is "e" or "space" or "i":
				InputAction.Actuate("<Keyboard>/" + words[1], Vector2.right);
				InputAction.Actuate("<Keyboard>/" + words[1], Vector2.zero);
				break;
			case "click" when Find<Button>(text) is { } button:
				button.OnPointerClick(new());
				break;
			case "hover" when Find<IPointerEnterHandler>(text) is { } target:
				hovered?.OnPointerExit(new());
				target.OnPointerEnter(new());
				hovered = target as IPointerExitHandler;
				break;
			case "wait" when words.Length == 2 && float.TryParse(words[1], out seconds):
				break;
			default:
				return $"nothing happens: '{line}' is no command, or no button shows that text\n";
		}
		Host.Run(seconds);
		return Show();
	}

	static string Show()
	{
		var s = new StringBuilder($"time {Host.time:0.00}s, scenes: {string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name))}\n");
		var player = Player.I;
		var animator = player.GetComponent<Animator>();
		var facing = side ? player.GetComponent<SpriteRenderer>().flipX ? "left" : "right" : $"({animator.GetFloat("moveX")}, {animator.GetFloat("moveY")})";
		s.Append($"player at {player.transform.position}, facing {facing}\n");
		var box = DialogueSystem.I;
		if (box.gameObject.activeSelf) s.Append($"dialogue box at y {box.GetComponentsInChildren<RectTransform>(true).First(t => t.gameObject.name == "Panel").anchoredPosition.y:0}\n");
		foreach (var t in Object.FindObjectsOfType<TMP_Text>().Where(t => t.text != "" && Visible(t.transform)))
			s.Append($"{t.gameObject.name}: {t.text[..Math.Min(t.maxVisibleCharacters, t.text.Length)]}\n");
		foreach (var m in Object.FindObjectsOfType<UIMarker>().Where(m => m.GetComponent<SpriteRenderer>().enabled))
			s.Append($"marker over {m.transform.parent.gameObject.name}\n");
		if (fade.gameObject.activeSelf) s.Append($"fade {fade.alpha:0.00}\n");
		if (Inventory.I.isOpen) s.Append($"inventory: {string.Join(", ", Object.FindObjectsOfType<InventoryItemUi>().Select(i => i.Item.name))}\n");
		return s.ToString();
	}

	static bool Visible(Transform t)
	{
		for (; t; t = t.parent)
			if (t.GetComponent<CanvasGroup>() is { alpha: <= 0 }) return false;
		return true;
	}

	// The component of type T whose object, or a child of it, has the text.
	static T Find<T>(string text) where T : class =>
		Object.FindObjectsOfType<Component>().FirstOrDefault(c => c is T && c.GetComponentsInChildren<TMP_Text>(true).Any(t => t.text == text)) as T;

	static GameObject New(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		go.transform.parent = parent?.transform;
		return go;
	}

	static TMP_Text Text(string name, GameObject parent) => New(name, parent).AddComponent<TMP_Text>();

	static GameObject Spot(string name, Vector2 position)
	{
		var go = New(name);
		go.transform.position = position;
		var trigger = go.AddComponent<Collider2D>();
		(trigger.isTrigger, trigger.radius) = (true, 1);
		return go;
	}

	static void Door(string name, Vector2 position, string scene, Vector2 arrival) =>
		Spot(name, position).AddComponent<AreaTransportionInteractebla>().Set("markerPrefab", marker, "scene", new SceneReference().Set("sceneName", scene), "playerInitPosition", arrival);

	static Dialogue Talk(SerializableDictionary<InventoryItem, Dialogue.Interaction> itemInteractions, params Dialogue.Screen[] screens) =>
		new Dialogue().Set("screens", screens, "itemInteractions", itemInteractions);

	static Dialogue.Choice Choice(string text, string skipTo) => new Dialogue.Choice().Set("text", text, "skipTo", skipTo);

	static Dialogue.Screen Screen(string id, Character character, string text, Dialogue.Choice[] choices = null, InventoryItem item = null, bool final = false,
		int pitchModulo = 0, float minPitch = 0, float maxPitch = 0) =>
		new Dialogue.Screen().Set("id", id, "character", character, "text", text, "choices", choices ?? new Dialogue.Choice[0], "itemUnlocked", item, "final", final,
			"pitchModulo", pitchModulo, "minPitch", minPitch, "maxPitch", maxPitch);
}
