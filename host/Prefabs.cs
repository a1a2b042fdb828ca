// The host's part of the prefabs: what the registries hand out, built once as assets, and the data
// that the persistent objects' prefabs carry.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

public static class Prefabs
{
	/// <summary>
	/// Replaced by each Build call; entries keep the order in which they are added.
	/// </summary>
	public static ObjectRegistry registry;

	public static void Build(AudioMixer mixer)
	{
		registry = ScriptableObject.CreateInstance<ObjectRegistry>();
		Add("Bubble", Prefab<Bubble>("Bubble"));
		Add("Cursor", Prefab<MeshRenderer>("Cursor"));
		Add("CollectableLand", Prefab<ParticleSystem>("CollectableLand"));
		Add("StarReveal", Prefab<ParticleSystem>("StarReveal"));
		// The skin is set before the prefab is filled, so Fill finds it present and leaves it.
		Add("NagScreen", Prefab<NagScreen>("NagScreen", n => n.skin = ScriptableObject.CreateInstance<GUISkin>()));
		// Six variants under one type, one prefab each, named "Wing" plus the kind, for example
		// "WingMoth".
		Add("WispWing", new[] { "Leaf", "Moth", "Butterfly", "Dragonfly", "Feather", "Petal" }.Select(w => Prefab<MeshRenderer>("Wing" + w)).ToArray());
		Add("WispFlare", new[] { "Glow", "Star", "Sparkle", "Halo", "Ember", "Frost" }.Select(f => Prefab<AssignFlareColor>("Flare" + f, a =>
		{
			// The child system is added before systems is gathered, so the array includes it;
			// passing true also counts inactive children.
			global::Build.Object("particles", a.transform, typeof(ParticleSystem));
			a.systems = a.GetComponentsInChildren<ParticleSystem>(true);
		})).ToArray());
		Add("WispTrail", new[] { "Dust", "Ribbon", "Bubbles", "Leaves", "Sparks", "Mist" }.Select(t => Prefab<ParticleSystem>("Trail" + t)).ToArray());
		Tiles();
	}

	static void Add(string type, params GameObject[] variants)
	{
		// ToList makes a new list, so the entry does not share the passed array.
		registry.entries.Add(new ObjectRegistry.Entry { type = type, variants = variants.ToList() });
	}

	// A prefab asset holding one component, set and then filled as an asset file would be.
	public static GameObject Prefab<T>(string name, Action<T> set = null) where T : Component
	{
		// The set callback runs before Fill, and Fill only fills members that are still missing.
		// So whatever set assigns stays, and Fill makes the rest.
		GameObject prefab = EngineLoop.CreatePrefab(name);
		T component = prefab.AddComponent<T>();
		if (set != null) set(component);
		global::Build.Fill(component, prefab.transform);
		return prefab;
	}

	// A tile for every type a level names: its class, a graphic, and a trim with its renderers.
	static void Tiles()
	{
		Add("Girl", Tile<HexTile>("Girl", true, false));
		Add("Sprite", Tile<HexEmpty>("Sprite", false, false));
		Add("Cottage", Tile<HexCottage>("Cottage", false, false));
		// Three variants of one class. Variant 0 keeps the plain name and the others add their
		// number, giving prefabs Flowers, Flowers1 and Flowers2, each with variant set to match.
		Add("Flowers", Enumerable.Range(0, 3).Select(v => Tile<HexCollectable>("Flowers", true, false, v, t => t.variant = v)).ToArray());
		Add("BerryBush", Tile<HexCollectableObstacle>("BerryBush", false, false));
		Add("Bear", Tile<HexTile>("Bear", true, true));
		Add("Wolf", Tile<HexTile>("Wolf", true, true));
		Add("Rabbit", Tile<HexTile>("Rabbit", true, false));
		Add("WoodCutter", Tile<HexTile>("WoodCutter", true, false));
		Add("Help", Tile<HexHelp>("Help", false, false));
		// The Null tile gets only the Static flag in its flags.
		Add("Null", Tile<HexTile>("Null", false, false, 0, t => t.flags = (uint)Flags.Static));
	}

	static GameObject Tile<T>(string type, bool movable, bool hazard, int variant = 0, Action<T> set = null) where T : HexTile
	{
		GameObject prefab = Prefab<T>(variant == 0 ? type : type + variant, tile =>
		{
			tile.tileType = tile.type = type;
			tile.isMovable = movable;
			tile.isHazard = hazard;
			// The graphic and the trim are made here, inside set and so before Prefab's Fill,
			// which finds them assigned and makes no objects of its own for them.
			tile.graphic = global::Build.Rendered("graphic", tile.transform).gameObject;
			// Only the Sprite tile's graphic is raised half a unit.
			if (type == "Sprite") tile.graphic.transform.localPosition = Vector3.up * 0.5f;
			tile.tileTrim = global::Build.Object("trim", tile.transform).AddComponent<TileTrim>();
			Scenes.Set(tile.tileTrim, "_trimRenderer", global::Build.Rendered("trimRenderer", tile.tileTrim.transform));
			Scenes.Set(tile.tileTrim, "_shadowRenderer", global::Build.Rendered("shadowRenderer", tile.tileTrim.transform));
			// The trim is filled only after its private renderers are set by name, so Fill keeps
			// those two.
			global::Build.Fill(tile.tileTrim, tile.tileTrim.transform);
			if (set != null) set(tile);
		});
		// Fill names the objects it makes after their fields, so these direct children exist only
		// when the tile's class has fields by those names; any found are placed 3 up and 4 back.
		foreach (string view in new[] { "endCamera", "cameraPosition" })
		{
			Transform at = prefab.transform.Find(view);
			if (at != null) at.localPosition = new Vector3(0, 3, -4);
		}
		return prefab;
	}

	// The music the manager mixes: one track a tile type, one a season, and the ambient one.
	public static void Music(MusicManager music)
	{
		// A tile type gets a track only when a sound prototype "MusicTile" plus its name exists.
		// Season tracks are made for every season name without that check.
		music.musicTileTracks = HexTile.tileTypes.Where(t => SoundFactory.GetPrototype("MusicTile" + t) != null).Select(t => new MusicManager.MusicTrack { type = t, soundRegister = "MusicTile" + t }).ToArray();
		music.musicSeasonTracks = Enum.GetNames(typeof(Arena.Season)).Select(s => new MusicManager.MusicTrack { type = s, soundRegister = "MusicSeason" + s }).ToArray();
		music.musicTracks = new[] { new MusicManager.MusicTrack { type = "Ambient", soundRegister = "MusicAmbient01" } };
	}

	// The store's products and the prices the game shows for them.
	public static void Products(IAPController iap)
	{
		// Prices are strings that the game only shows, and each product pairs an item with a store
		// product id and a text id.
		iap.products = new List<IAPController.ADITWProduct>
		{
			new IAPController.ADITWProduct { item = IAPItem.Premium, productId = "premium", Price = "$4.99", purchaseI18nId = "STORE_PREMIUM" },
			new IAPController.ADITWProduct { item = IAPItem.World02, productId = "world02", Price = "$1.99", purchaseI18nId = "STORE_WORLD_02" },
			new IAPController.ADITWProduct { item = IAPItem.World03, productId = "world03", Price = "$1.99", purchaseI18nId = "STORE_WORLD_03" },
			new IAPController.ADITWProduct { item = IAPItem.World04, productId = "world04", Price = "$1.99", purchaseI18nId = "STORE_WORLD_04" },
		};
	}
}
