/*
 * Scene 1's data, as the editor would hold it: the character roster (Database) and the three worlds
 * (ThemeContainers) with the ground tile and the obstacles their layouts place.
 *
 * A tile is a 10-unit mesh scaled by the world's tileScale (6), so layouts are in tenths of a tile
 * from its centre, -5 to 5. The rider sets off from a tile's centre along its z axis or against its
 * x axis, so coins lie on those two lines, a house on each (canBeHidden: shown from score 15) is
 * the spot a teleport takes when one is due, and launchers and chests stand close enough beside
 * them to be in view.
 */
using System.Collections.Generic;
using UnityEngine;
using Layout = ProceduralGround.Layout;
using Spot = ProceduralGround.Layout.LayoutObject;

public static class MainSceneData
{
	public const string PRODUCT = "com.example.hoverboard.";

	static readonly Material locked = SceneKit.Paint("Locked");
	public static readonly Material launcherMat = SceneKit.Paint("Launcher");
	public static readonly Material teleportMat = SceneKit.Paint("Teleport");

	/// <summary>
	/// Slot 0 picks a random unlocked character; BLAZE (1, selected at first) and NOVA are
	/// unlocked; five are for sale or to win; GHOST is hidden until bought; three are the
	/// halloween pack's, which the pack (pack8) unlocks; the last is every character at once.
	/// </summary>
	public static List<Character> Roster()
	{
		List<Character> roster = new List<Character>();
		Character random = Add(roster, "RANDOM", "random", true);
		random.special = random.random = true;
		Add(roster, "BLAZE", "blaze", true);
		Add(roster, "NOVA", "nova", true);
		foreach (string name in new[] { "DASH", "ZIGGY", "ORBIT", "PIXEL", "RUSTY" })
			Add(roster, name, name.ToLower(), false);
		Add(roster, "GHOST", "ghost", false).hidden = true;
		foreach (string name in new[] { "PUMPKIN", "BATTY", "MUMMY" })
			Add(roster, name, name.ToLower(), false).halloween = true;
		Character pack8 = Add(roster, "HALLOWEEN PACK", "pack8", false);
		pack8.special = pack8.halloweenPack = true;
		Character packAll = Add(roster, "ALL CHARACTERS", "packall", false);
		packAll.special = packAll.packAll = true;
		return roster;
	}

	static Character Add(List<Character> roster, string name, string product, bool unlocked)
	{
		GameObject rider = Rider(name, SceneKit.Paint(name));
		Character character = new Character { name = name, productID = PRODUCT + product, order = roster.Count, unlocked = unlocked, lockedMat = locked, prefab = rider, preview = rider };
		roster.Add(character);
		return character;
	}

	/// <summary>
	/// A character: the board (with its trail), the rider "defaultMesh" and the rider holding the
	/// gun, "armedMesh", whose "gun" marks where the gun goes. Also its preview.
	/// </summary>
	static GameObject Rider(string name, Material material)
	{
		GameObject go = SceneKit.Node(name, null);
		GameObject board = MainSceneWorld.Shape("board", go.transform, new Vector3(0.8f, 0.15f, 2f), material);
		MainSceneWorld.Body(board, true);
		SceneKit.Add<TrailRenderer>("trail", board.transform).transform.localPosition = new Vector3(0f, 0f, -1f);
		Vector3 size = new Vector3(0.8f, 1.8f, 0.6f), at = new Vector3(0f, 1.1f, 0f);
		GameObject mesh = MainSceneWorld.Shape("defaultMesh", go.transform, size, material);
		mesh.transform.localPosition = at;
		MainSceneWorld.Body(mesh, true);
		GameObject armed = MainSceneWorld.Shape("armedMesh", go.transform, size, material);
		armed.transform.localPosition = at;
		SceneKit.Node("gun", armed.transform).transform.localPosition = new Vector3(0.5f, 0.2f, 0.4f);
		return SceneKit.Prefab(go);
	}

	/// <summary>
	/// The ground: a tile of 10 by 10 units, its top at the tile's origin, on the ground layer (the
	/// bombs land on it).
	/// </summary>
	public static Tile Tile()
	{
		GameObject go = SceneKit.Solid("Tile", null, new Vector3(10f, 0.1f, 10f), null);
		go.GetComponent<BoxCollider>().center = new Vector3(0f, -0.05f, 0f);
		go.layer = MainSceneWorld.GROUND;
		return SceneKit.Prefab(go.AddComponent<Tile>());
	}

	public static List<ThemeContainer> Themes()
	{
		GameObject coinObject = MainSceneWorld.Shape("Coin", null, new Vector3(1f, 1f, 0.2f), SceneKit.Paint("Gold"));
		coinObject.transform.position = new Vector3(0f, Coin.HEIGHT, 0f);
		coinObject.AddComponent<Coin>();
		Obstacle coin = SceneKit.Prefab(Piece(coinObject, Obstacle.Type.Coin));

		GameObject chestObject = Block("Chest", "Chest", new Vector3(2f, 2f, 2f), SceneKit.Paint("Chest"));
		Obstacle chest = SceneKit.Prefab(Piece<Destructible>(chestObject, Obstacle.Type.Chest));

		Obstacle launcher = SceneKit.Prefab(MainSceneWorld.NewLauncher("Launcher", launcherMat));

		GameObject teleportObject = SceneKit.Solid("Teleport", null, new Vector3(4f, 0.4f, 4f), teleportMat);
		teleportObject.transform.position = new Vector3(0f, 0.2f, 0f);
		MainSceneWorld.Shape("arrow", teleportObject.transform, Vector3.one, teleportMat).transform.localPosition = new Vector3(0f, 4f, 0f);
		Obstacle teleport = SceneKit.Prefab(Piece<Teleport>(teleportObject, Obstacle.Type.Teleport));

		Obstacle[] pieces = { coin, chest, launcher, teleport };
		return new List<ThemeContainer>
		{
			Theme("CITY", 15, 1f, new Vector3(50f, -30f, 0f), pieces),
			Theme("DESERT", 20, 1.05f, new Vector3(60f, 20f, 0f), pieces),
			Theme("SNOW", 25, 0.95f, new Vector3(40f, -60f, 0f), pieces),
		};
	}

	/// <summary>
	/// A world: its ground, sun, music and icon, and one group: four houses (one a tower), four
	/// coins, a chest, a launcher and a teleport, with two layouts.
	/// </summary>
	static ThemeContainer Theme(string name, int score, float pitch, Vector3 sun, Obstacle[] pieces)
	{
		ThemeContainer theme = ScriptableObject.CreateInstance<ThemeContainer>();
		theme.name = name;
		theme.tileScale = 6f;
		theme.scoreNeededToNextWorld = score;
		theme.groundMat = SceneKit.Paint(name + " ground");
		theme.sunEuler = sun;
		theme.music = SceneKit.Silence(name + " music", 60f);
		theme.musicPith = pitch;
		theme.icon = SceneKit.Blank(name);

		Material walls = SceneKit.Paint(name + " house");
		Obstacle house = SceneKit.Prefab(Piece(Block(name + " house", "House", new Vector3(6f, 5f, 6f), walls), Obstacle.Type.Obstacle));
		Obstacle tower = SceneKit.Prefab(Piece(Block(name + " tower", "House", new Vector3(3f, 9f, 3f), walls), Obstacle.Type.Obstacle));

		ProceduralGround.LayoutGroup group = new ProceduralGround.LayoutGroup();
		group.pool.AddRange(new[] { house, house, tower, house, pieces[0], pieces[0], pieces[0], pieces[0], pieces[1], pieces[2], pieces[3] });
		// The teleport's spot on the z line; coins on both lines.
		group.layouts.Add(Layout(At(0f, 3.5f, true), At(-2.2f, -2.6f), At(2.2f, 1.6f), At(-3.5f, 0f, false, true),
			At(0f, -2.5f), At(0f, -1.5f), At(-1.5f, 0f), At(-2.5f, 0f), At(1.4f, -1.4f), At(-1.8f, 1.8f), At(0f, 3.5f)));
		// The teleport's spot on the x line.
		group.layouts.Add(Layout(At(-3.5f, 0f, true), At(2.6f, -2.2f), At(-1.6f, 2.2f), At(0f, -3.5f, false, true),
			At(0f, 1.5f), At(0f, 2.5f), At(2.5f, 0f), At(1.5f, 0f), At(-1.4f, -1.4f), At(1.8f, 1.8f), At(-3.5f, 0f)));
		theme.groups.Add(group);
		return theme;
	}

	static Layout Layout(params Spot[] spots)
	{
		return new Layout { objects = spots };
	}

	/// <summary>
	/// A spot on the tile; the teleport's spot (replace) is also a house's that is hidden early on.
	/// </summary>
	static Spot At(float x, float z, bool replace = false, bool hide = false)
	{
		return new Spot { position = new Vector3(x, 0f, z), replaceWithTeleport = replace, canBeHidden = hide || replace };
	}

	/// <summary>
	/// A solid box standing on the ground, tagged as Rocket and Gun check, on the obstacle layer.
	/// </summary>
	static GameObject Block(string name, string tag, Vector3 size, Material material)
	{
		GameObject go = SceneKit.Solid(name, null, size, material);
		go.transform.position = new Vector3(0f, size.y / 2f, 0f);
		go.tag = tag;
		go.layer = MainSceneWorld.OBSTACLE;
		return go;
	}

	static Obstacle Piece(GameObject go, Obstacle.Type type)
	{
		return Piece<Obstacle>(go, type);
	}

	static T Piece<T>(GameObject go, Obstacle.Type type) where T : Obstacle
	{
		T piece = go.AddComponent<T>();
		piece.obstacleType = type;
		return piece;
	}
}
