/*
 * Starts the scene with Play.Start, advances it with Host frames or camera moves, and checks the
 * results through transforms, sprite colours, factory fields and the host's dump text. The helpers
 * find the active children of a named object and the minion sprites by prefab name. Each test
 * calls Play.Start itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BackgroundTests
{
	private static List<Transform> ActiveChildren(string name)
	{
		// Enumerating a transform yields only its direct children. Inactive children are dropped,
		// so hidden objects are not counted.
		return GameObject.Find(name).transform.Cast<Transform>().Where(child => child.gameObject.activeSelf).ToList();
	}

	private static List<GameObject> Minions()
	{
		string[] names = { Const.PREFAB_NAME_BASIC_MINION, Const.PREFAB_NAME_ROTATOR_MINION, Const.PREFAB_NAME_SPECIAL_MINION };
		// An object counts as a minion only if it carries a tk2dSprite and its name equals one of
		// the three prefab names.
		return Object.FindObjectsOfType<tk2dSprite>().Select(sprite => sprite.gameObject).Where(go => names.Contains(go.name)).ToList();
	}

	private static void MoveCameraTo(float y)
	{
		// Only y changes between calls. The frame that follows lets the generators react to the
		// new camera position.
		Camera.main.transform.position = new Vector3(0, y, -10);
		Host.Frame();
	}

	[Fact]
	public void AreaGeneratorScattersInViewAndRecyclesAboveIt()
	{
		Play.Start();
		List<Transform> clouds = ActiveChildren("Area");
		Assert.Equal(4, clouds.Count);
		Assert.All(clouds, cloud => Assert.InRange(cloud.localPosition.y, -480f, 480f));

		// With the camera at 2000 and the same ±480 band as the first check, the view spans 1520
		// to 2480, so the expected 2480–2880 range lies just above it.
		MoveCameraTo(2000);
		clouds = ActiveChildren("Area");
		Assert.Equal(4, clouds.Count);
		Assert.All(clouds, cloud => Assert.InRange(cloud.localPosition.y, 2480f, 2880f));
		Assert.All(clouds, cloud => Assert.InRange(cloud.localPosition.x, -320f, 320f));
	}

	[Fact]
	public void VerticalTilesMoveTheLowestOnTopAndTellWhenATileLeavesTheView()
	{
		Play.Start();
		List<Transform> tiles = ActiveChildren("Tiles");
		Assert.Equal(new[] { "child0", "child1", "child2", "child3" }, tiles.Select(tile => tile.name));
		Assert.Equal(new[] { 0f, 1f, 2f, 3f }, tiles.Select(tile => tile.localPosition.z));
		// Listeners are attached before the camera moves so events raised during that frame are
		// captured.
		List<object> left = new List<object>();
		foreach (Transform tile in tiles)
			tile.GetComponent<TileGeneratorChild>().onBecameInvisible.AddListener += args => left.Add(args[0]);

		MoveCameraTo(700);
		Assert.Equal(800f, tiles[0].localPosition.y);
		Assert.Equal(new object[] { tiles[1], tiles[2] }, left);
	}

	[Fact]
	public void ColorTilesStackInOneColoursValueScale()
	{
		Play.Start();
		ColorTileGenerator generator = Play.Find<ColorTileGenerator>("Colors");
		List<Transform> tiles = ActiveChildren("Colors");
		Assert.Equal(15, tiles.Count);
		Color top = generator.activeColors[14];
		for (int i = 0; i < tiles.Count; i++)
		{
			Color color = tiles[i].GetComponent<tk2dSprite>().color;
			float value = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
			// With 15 tiles spaced 56 apart from -480, the last one sits at 304.
			Assert.Equal(-480f + 56 * i, tiles[i].localPosition.y);
			Assert.Equal(generator.activeColors[i], color);
			// The brightest channel ramps from 0.4 at the bottom to 1.0 at the top; for example
			// tile 7 has 0.7.
			Assert.Equal(0.4f + 0.6f * i / 14, value, 4);
			Assert.Equal(top.r * value, color.r, 4);
			Assert.Equal(top.b * value, color.b, 4);
		}
	}

	[Fact]
	public void FactorySpawnsOnceEnabledAndGivesBackItsObjects()
	{
		Play.Start();
		Factory factory = Play.Find<Factory>("Factory");
		// 200 frames with the game not yet running must spawn nothing.
		Host.Frames(200);
		Assert.Empty(Minions());

		GameManager.Instance.RunGame();
		Host.Frames(130);
		Assert.Single(Minions());

		factory.UpdateData(5, 2f, factory.prefabDataList, 1000, 2000);
		Assert.Equal(new Vector4(-675, 0, 0, 1300), factory.borderLeft);
		Assert.Equal(new Vector4(0, 1350, 625, 0), factory.borderTop);
		factory.RemoveFromStage(Minions()[0].transform);
		Assert.Empty(Minions());

		Host.Frames(150);
		Assert.Single(Minions());
		factory.Reset();
		Assert.Empty(Minions());
		Assert.False(factory.enabled);
	}

	[Fact]
	public void FactorySkipsASpawnWhenItsPoolIsEmpty()
	{
		Play.Start();
		Factory factory = Play.Find<Factory>("Factory");
		ObjectPool pool = factory.GetComponent<ObjectPool>();
		// Fetching each type until null comes back drains its pool, so AddToStage has no object to
		// place.
		foreach (PrefabSpawnData data in factory.prefabDataList)
			while (pool.GetObjectForType(data.prefabName, true) != null) { }
		int spawned = Minions().Count;

		factory.AddToStage();
		Assert.Equal(spawned, Minions().Count);
		factory.Reset();
	}

	[Fact]
	public void ScrollingBackgroundOffsetGrowsWithTime()
	{
		Play.Start();
		// A single 10-second frame is expected to give an offset of 0.5 in y.
		Host.Frame(10f);
		Assert.Contains("Scroll (0.0, 0.0, 10.0) offset _MainTex (0.0, 0.5)", Host.Dump());
	}

	[Fact]
	public void BarsScaleToThePercentAndVariationBarsTellTheirLimits()
	{
		Play.Start(() =>
		{
			GameObject go = Level0.Make("Bar", null);
			go.AddComponent<tk2dTiledSprite>().dimensions = new Vector2(200, 20);
			go.AddComponent<StepVariationBar>().bars = new[] { go.AddComponent<VariationBar>() };
			// The object is activated only after all its components are added.
			go.SetActive(true);
		});
		VariationBar bar = Play.Find<VariationBar>("Bar");
		tk2dTiledSprite sprite = bar.GetComponent<tk2dTiledSprite>();
		List<string> limits = new List<string>();
		bar.onMaxReached.AddListener += args => limits.Add("max");
		bar.onMinReached.AddListener += args => limits.Add("min");

		bar.SetPercent(0.5f);
		Assert.Equal(new Vector2(100, 20), sprite.dimensions);
		// A value above 1 clamps to the full 200 width, and 0 yields zero width. The max and min
		// events fire once each, in that order.
		bar.SetPercent(1.5f);
		Assert.Equal(200f, sprite.dimensions.x);
		bar.SetPercent(0f);
		Assert.Equal(0f, sprite.dimensions.x);
		Assert.Equal(new[] { "max", "min" }, limits);
	}
}
