// The start: plays the engine's part. It lays out each screen as its scene would, runs the frames and turns the
// commands read from standard input into a player's input; after each it prints the screen and the messages raised.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Frictionless;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Example
{
	private const string USAGE = "commands: map, wait S, save LEVEL [STARS...], drag DX DY, pinch D, flag N, shop GOLD, "
		+ "canon N, supporter N, buy canon|supporter, moregames, close, open N";
	/// <summary>
	/// Collects every message of the four handled types raised since the last Print. LoadScene
	/// never touches the router, so these handlers stay registered across every screen.
	/// </summary>
	public readonly List<object> messages = new List<object>();
	public Transform screen;
	public MapController map;
	public CanvasScaler scaler;
	public Image hint;
	public MapAberration aberration;
	public List<FlagButton> flags;
	public MoreGameBox popup;

	public static void Main()
	{
		var example = new Example();
		for (string line; (line = Console.ReadLine()) != null;)
		{
			// An exception from any command, such as a missing argument or an unknown child name,
			// prints its message and the usage, and the state is still printed after it.
			try { example.Run(line); }
			catch (Exception e) { Console.WriteLine(e.Message + "\n" + USAGE); }
			example.Print();
		}
	}

	// Registers the router whose messages are printed, and the more-games popup's prefab as the asset database holds it.
	public Example()
	{
		Engine.LoadScene();
		ServiceFactory.Instance.RegisterSingleton<MessageRouter>();
		var router = ServiceFactory.Instance.Resolve<MessageRouter>();
		router.AddHandler<UpdateStarMessage>(messages.Add);
		router.AddHandler<ZoomMapMessage>(messages.Add);
		router.AddHandler<LoadLevelMessage>(messages.Add);
		router.AddHandler<UpdateMoneyMessage>(messages.Add);
		// The box and everything under it stay inactive, so the stub's Wake skips each component
		// added to them and no Awake or OnEnable runs while the prefab is built.
		var box = Make("more games", null, active: false);
		var app = Make("app", Make("apps", box.transform).transform);
		var content = Make("content", app.transform, active: false);
		Size(content, 400, 100);
		Wire(box.AddComponent<MoreGameBox>(), new { item = Wire(app.AddComponent<AppInfoItem>(), new {
			loadingPanel = Make("loading", app.transform).transform, contentPanel = content.transform,
			icon = Make("icon", content.transform).AddComponent<RawImage>(),
			name = Text(app.transform, "name"), description = Text(app.transform, "description") }) });
		Resources.assets["Joker2x/Prefabs/Boxs/MoreGamePopup"] = box;
	}

	public void Run(string line)
	{
		// Empty entries are dropped, so a run of spaces separates words like one space. An empty
		// line leaves no first word and falls to the usage.
		var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float F(int i) => float.Parse(word[i], CultureInfo.InvariantCulture);
		int N(int i) => int.Parse(word[i]);
		switch (word.FirstOrDefault())
		{
			case "map": OpenMap(); break;
			case "wait": Engine.Step(F(1)); break;
			case "save":
				// Stars after the level become keys counted from 0: save 3 2 1 stores CurrentLevel
				// 3 and stars {0: 2, 1: 1}. With no level given, N(1) throws before the range is
				// built.
				LevelController.SaveGame(new MapSaveGame { CurrentLevel = N(1), StarDictionary = Enumerable.Range(2, word.Length - 2).ToDictionary(i => i - 2, N) });
				break;
			case "drag": Drag(new Vector2(F(1), F(2)), new Touch()); break;
			case "pinch":
				// Two touches a canvas width apart move outward by D in all. For pinch 100 they
				// sit at x -50 and 1050 with deltas -50 and 50, so their previous positions were 0
				// and 1000 and the spacing grew from 1000 to 1100.
				Drag(new Vector2(), new Touch { position = new Vector2(-F(1) / 2, 300), deltaPosition = new Vector2(-F(1) / 2, 0) },
					new Touch { position = new Vector2(1000 + F(1) / 2, 300), deltaPosition = new Vector2(F(1) / 2, 0) });
				break;
			case "flag":
				if (flags[N(1)].gameObject.activeSelf)
					flags[N(1)].OnClick();
				break;
			case "shop": OpenShop(N(1)); break;
			case "canon":
			case "supporter":
				// In the stub's Toggle, turning one on switches the others in its group off and
				// fires onValueChanged.
				Find(word[0] + " tab/items").GetChild(N(1)).GetComponent<Toggle>().isOn = true;
				break;
			// buy with no second word throws on word[1]; any other second word matches no case and
			// prints the usage.
			case "buy" when word[1] == "canon": Find("canon tab").GetComponent<CanonView>().OnClickUnlockAndUpgradeButton(); break;
			case "buy" when word[1] == "supporter": Find("supporter tab").GetComponent<SupporterView>().OnClickUnlockAndUpgradeSupporterButton(); break;
			case "moregames": popup = MoreGameBox.Setup(); break;
			case "close": popup.gameObject.SetActive(false); break;
			case "open": Find("apps").GetChild(N(1)).GetComponent<AppInfoItem>().OnOpenButtonClick(); break;
			default: Console.WriteLine(USAGE); break;
		}
	}

	// The open popup's object, or the screen's, at that path of names.
	public Transform Find(string path)
	{
		// Each step takes the first child with that name and throws when none has it: "canon
		// tab/items" goes shop, then canon tab, then items.
		var found = Shown;
		foreach (var name in path.Split('/'))
			found = Enumerable.Range(0, found.childCount).Select(found.GetChild).First(child => child.name == name);
		return found;
	}

	/// <summary>
	/// popup != null uses the engine's equality, so a popup destroyed by a later scene load counts
	/// as null and the screen is used again.
	/// </summary>
	private Transform Shown => popup != null && popup.gameObject.activeSelf ? popup.transform : screen;

	public void Print()
	{
		if (Shown != null)
			Print(Shown, "");
		if (screen?.GetComponent<UpgradeShopView>() != null)
			Console.WriteLine("gold " + GameUtils.Gold);
		foreach (var message in messages)
			Console.WriteLine(message.GetType().Name + string.Concat(message.GetType().GetProperties().Select(p => " " + p.Name + "=" + p.GetValue(message))));
		messages.Clear();
	}

	private static void Print(Transform shown, string indent)
	{
		if (!shown.gameObject.activeSelf)
			return;
		// One line per object: its name and local position, then only what differs from defaults
		// or what it carries, such as a scale when x is not 1 or a toggle's on or off.
		Console.WriteLine(indent + shown.name + " " + shown.localPosition
			+ (shown.localScale.x != 1 ? " scale " + shown.localScale.x.ToString("0.##") : "")
			+ (shown.GetComponent<MapAberration>() is MapAberration effect ? " aberration " + effect.intensity.ToString("0.##") : "")
			+ (shown.GetComponent<Text>() is Text text ? " \"" + text.text.Replace(Environment.NewLine, " | ") + "\"" : "")
			+ (shown.GetComponent<Image>() is Image image ? " sprite " + image.sprite.name
				+ (image.material is Material material ? " material " + material.name + " _Value1 " + material.GetFloat("_Value1") : "") : "")
			+ (shown.GetComponent<RawImage>() is RawImage icon ? " texture " + icon.texture?.name : "")
			+ (shown.GetComponent<Toggle>() is Toggle toggle ? toggle.isOn ? " on" : " off" : ""));
		for (int i = 0; i < shown.childCount; i++)
			Print(shown.GetChild(i), indent + "  ");
	}

	// The world map: a canvas holding a larger map with ten flags and the hint; then started.
	private void OpenMap()
	{
		Engine.LoadScene();
		var canvas = Make("canvas", null);
		// The canvas is 1000 by 600. Setting the reference resolution to the same height leaves
		// that width unchanged, since 1000 * 600 / 600 = 1000.
		Size(canvas, 1000, 600);
		scaler = canvas.AddComponent<CanvasScaler>();
		scaler.referenceResolution = new Vector2(1000, 600);
		var mapObject = Make("map", canvas.transform);
		Size(mapObject, 2400, 1440);
		// AddComponent has already run Awake and OnEnable before Wire sets these fields. They are
		// in place by Start, which the Step at the end runs.
		map = Wire(mapObject.AddComponent<MapController>(), new { offsetX = 100f, offsetY = 60f, time = 0.5f, canvas = canvas.transform, scaler });
		flags = new List<FlagButton>();
		for (int i = 0; i < 10; i++)
		{
			// Flags climb diagonally, 220 across and 110 up each: flag 0 sits at (-1000, -500) and
			// flag 9 at (980, 490).
			var flag = Make("flag", mapObject.transform, -1000 + 220 * i, -500 + 110 * i);
			var stars = Make("stars", flag.transform);
			flags.Add(Wire(flag.AddComponent<FlagButton>(), new { flagImage = Image(flag, "flag"), starPanel = stars,
				starList = new[] { -20, 0, 20 }.Select(x => Make("star", stars.transform, x, -30)).ToList() }));
		}
		hint = Image(Make("hint", mapObject.transform, active: false), "hint");
		Wire(canvas.AddComponent<LevelController>(), new { currentFlagSprite = Sprite("current flag"), hintImage = hint, map, startSprite = Sprite("start"), levelButtonList = flags });
		aberration = canvas.AddComponent<MapAberration>();
		screen = canvas.transform;
		// Step(0) runs one frame with deltaTime 0: Start on each behaviour added above, in the
		// order added, then Update.
		Engine.Step(0);
	}

	// The upgrade shop: its view with both tabs, the controller on the same object, and the scene's data.
	private void OpenShop(int gold)
	{
		Engine.LoadScene();
		GameUtils.Gold = gold;
		var shop = Make("shop", null);
		var gray = new Material { name = "grayscale" };
		var notice = Text(shop.transform, "not enough gold", "Not enough gold!").gameObject;
		notice.SetActive(false);
		// AddComponent for the view is evaluated before the anonymous object, so the view is added
		// before the tabs' views and its Start runs first.
		var view = Wire(shop.AddComponent<UpgradeShopView>(), new {
			canonView = Tab<CanonView, CanonItem>(shop, "canon tab", gray),
			supporterView = Tab<SupporterView, SupporterItem>(shop, "supporter tab", gray),
			notEnoughGoldPanel = notice,
			canonDataList = new List<CanonData> { Unit<CanonData>("cannon", 1, 10, 100, 200, 400),
				Unit<CanonData>("mortar", 0, 20, 300, 500, 800, 1200), Unit<CanonData>("laser", 3, -1, 500, 900, 1500) },
			supporterDataList = new List<SupporterData> { Unit<SupporterData>("medic", 1, 3, 150, 250, 350), Unit<SupporterData>("engineer", 0, 2, 400, 600, 800) } });
		Wire(shop.AddComponent<UpgradeShopController>(), new { view });
		screen = shop.transform;
		Engine.Step(0);
	}

	private static V Tab<V, I>(GameObject shop, string name, Material gray) where V : CanonView, new() where I : Component, new()
	{
		var tab = Make(name, shop.transform);
		var prefab = Make("item", null);
		// The item prefab is a root outside the shop, so Print never reaches it. It is still
		// active and in the scene, so each frame starts and updates it too.
		var item = Wire(prefab.AddComponent<I>(), new { _image = prefab.AddComponent<Image>(), _toggle = prefab.AddComponent<Toggle>(), _grayScale = gray, _lock = Make("lock", prefab.transform) });
		var preview = Image(Make("preview", tab.transform), "blank");
		preview.material = new Material { name = "preview" };
		var unlock = Make("unlock", tab.transform);
		var upgrade = Make("upgrade", tab.transform);
		var level = Make("level", tab.transform);
		return Wire(tab.AddComponent<V>(), new {
			canonContainer = Make("items", tab.transform).transform, canonItemPrefab = item as CanonItem, supporterItemPrefab = item as SupporterItem,
			canonToggleGroup = tab.AddComponent<ToggleGroup>(), previewImage = preview,
			canonNameText = Text(tab.transform, "name"), statText = Text(tab.transform, "stats"),
			costText = Text(unlock.transform, "cost"), upgradeCostText = Text(upgrade.transform, "upgrade cost"),
			unlockPanel = unlock, upgradePanel = upgrade, levelPanel = level,
			goldLineList = new[] { 0, 30, 60 }.Select(x => Image(Make("gold line", level.transform, x), "gold line")).ToList() });
	}

	// A cannon or supporter owning its first owned levels, with a level for each cost.
	private static T Unit<T>(string name, int owned, int cap, params int[] costs) where T : CanonData, new()
	{
		// Level i, counted from 0, costs costs[i], deals 10(i+1) to 20(i+1) damage, and has
		// aoeRange i and critRate 0.05i. The cannon's second level costs 200, deals 20 to 40 and
		// has a crit rate of 0.05.
		return new T { dataName = name, presentImage = Sprite(name), UpgradeIndex = owned, statDataList = costs.Select((cost, level) => new CanonStatData {
			goldCost = cost, cap = cap, minDamage = 10 * (level + 1), maxDamage = 20 * (level + 1), aoeRange = level, critRate = 0.05f * level }).ToList() };
	}

	private void Drag(Vector2 delta, params Touch[] touches)
	{
		// The touches are visible only during these three calls and are reset afterwards, so later
		// frames see none.
		Input.touches = touches;
		var data = new PointerEventData { delta = delta };
		map.OnBeginDrag(data);
		map.OnDrag(data);
		map.OnEndDrag(data);
		Input.touches = new Touch[0];
	}

	private static GameObject Make(string name, Transform parent, float x = 0, float y = 0, bool active = true)
	{
		var made = new GameObject(name);
		// A null parent makes a root object; the position is set after parenting and kept as
		// local.
		made.transform.SetParent(parent, false);
		made.transform.localPosition = new Vector3(x, y);
		made.SetActive(active);
		return made;
	}

	private static void Size(GameObject sized, float width, float height) => ((RectTransform)sized.transform).rect = new Rect { width = width, height = height };

	// A blank placeholder sprite.
	private static Sprite Sprite(string name) => new Sprite { name = name, rect = new Rect { width = 100, height = 100 } };

	private static Image Image(GameObject owner, string sprite)
	{
		var image = owner.AddComponent<Image>();
		image.sprite = Sprite(sprite);
		return image;
	}

	private static Text Text(Transform parent, string name, string text = "")
	{
		var made = Make(name, parent).AddComponent<Text>();
		made.text = text;
		return made;
	}

	// Sets the fields that the scene sets, by name.
	private static T Wire<T>(T target, object fields)
	{
		// Each property of the anonymous object sets every instance field of that name, public or
		// private, declared anywhere up the target's type chain. A name that matches no field is
		// skipped without notice, and a value of the wrong type throws.
		foreach (var property in fields.GetType().GetProperties())
			for (var type = target.GetType(); type != null; type = type.BaseType)
				type.GetField(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)?.SetValue(target, property.GetValue(fields));
		return target;
	}
}
