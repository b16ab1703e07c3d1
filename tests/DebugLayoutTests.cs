/*
 * Drives the debug console the way a player would, through DebugConsoleTests' gestures, taps and
 * drags on a sandbox started after a fresh data folder. It then reads back the views' visibility,
 * the saved preference file, the list's scroll values and the raw vertices, triangles and UVs of
 * the generated meshes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules J35-J38 rest on: the unlock gesture's code, DPref's saved lines, the list's row layout and scrolling
// bounds, and the sprite and text meshes of the console's toolbar.
public class DebugLayoutTests
{
	/// <summary>
	/// The code and its mirror (-3, 1, -7) both unlock, while one eighth short at either end, or a
	/// radius of 80, does not. The log line depends only on the radius being above 100, not on
	/// whether the turns are right.
	/// </summary>
	[Theory]
	[InlineData(true, DebugConsoleTests.Reach, 3, -1, 7)]
	[InlineData(true, DebugConsoleTests.Reach, -3, 1, -7)]
	[InlineData(false, DebugConsoleTests.Reach, 2, -1, 7)]
	[InlineData(false, DebugConsoleTests.Reach, 3, -1, 6)]
	[InlineData(false, 80, 3, -1, 7)]
	public void GestureCodeIsThreeOneSevenEighthTurnsBackAndForth(bool unlocks, float radius, params int[] turns)
	{
		TestWorld.NewDataFolder();
		string pref = Application.persistentDataPath + "/dsys/dsys_pref.txt";
		TestWorld.StartSandbox();

		DebugConsoleTests.Gesture(radius, turns);
		Assert.Equal(unlocks, DSys.Instance.mainView.Visible);
		Assert.Equal(unlocks, File.Exists(pref));
		Assert.Equal(radius > 100, TestWorld.Log.Contains("Unlocking"));
	}

	[Fact]
	public void LiftingTheFingerStartsTheCodeAgain()
	{
		TestWorld.NewDataFolder();
		TestWorld.StartSandbox();

		DebugConsoleTests.Gesture(DebugConsoleTests.Reach, 3, -1);
		DebugConsoleTests.Gesture(DebugConsoleTests.Reach, 7);
		Assert.False(DSys.Instance.mainView.Visible);
		Assert.Contains("Lock", TestWorld.Log);
	}

	[Fact]
	public void SavedUnlockedLineOpensOnAFullTurnAndLockRewritesTheLines()
	{
		TestWorld.NewDataFolder();
		string pref = Application.persistentDataPath + "/dsys/dsys_pref.txt";
		Directory.CreateDirectory(Path.GetDirectoryName(pref));
		// Keys written here in lowercase are matched below by Scale and Unlocked, so the lookup
		// ignores case.
		File.WriteAllLines(pref, new[] { "unlocked=True", "scale=0.5" });
		TestWorld.StartSandbox();
		DViewController main = DSys.Instance.mainView;

		// With the saved unlock the three-part code is not needed: seven eighths one way is not
		// enough, but a full eight eighths the other way opens the view.
		DebugConsoleTests.Gesture(DebugConsoleTests.Reach, 7);
		Assert.False(main.Visible);
		DebugConsoleTests.Gesture(DebugConsoleTests.Reach, -8);
		Assert.True(main.Visible);

		DebugConsoleTests.Click(DebugConsoleTests.Button(main, "cLock"));
		Assert.Equal(new[] { "unlocked=False", "scale=0.5" }, File.ReadAllLines(pref));
		Assert.Equal(0.5f, DSys.Instance.pref.GetFloat("Scale"));
		File.Delete(pref);
		// Setting the value it already holds does not write the deleted file again.
		DSys.Instance.pref.SetBool("Unlocked", false);
		Assert.False(File.Exists(pref));
	}

	[Fact]
	public void ListRowsStackDownAndScrollOnlyOverTheirLength()
	{
		TestWorld.NewDataFolder();
		TestWorld.StartSandbox();
		DObjectListView objects = DebugConsoleTests.Open<DObjectListView>("cObjectListView");
		DList list = objects.GetComponentInChildren<DList>();
		DObjectListItem[] rows = objects.GetComponentsInChildren<DObjectListItem>();

		Assert.Equal(new[] { 0f, 20f, 300f }, new[] { list.X, list.Y, list.Height });
		Assert.Equal(Enumerable.Range(0, rows.Length).Select(i => -20f * i), rows.Select(r => r.transform.localPosition.y));
		Assert.Equal(new[] { 465f, 445f, 425f, 5f, 10f }, new[] { rows[0].deleteButton.X, rows[0].openSubButton.X, rows[0].openButton.X, rows[0].deleteButton.Y, rows[0].deleteButton.Width });

		// This needs more rows than the 300-unit height holds, so the range is positive; 20 rows
		// would give 20·20 - 300 = 100.
		float end = rows.Length * 20 - list.Height;
		Assert.True(end > 0);
		Vector3 low = new Vector3(100, 40, 0), high = new Vector3(100, 590, 0);
		// A drag of 30 scrolls 15, half the distance. The long drag stops at end, the drag back
		// stops at 0, and the root's y follows Scroll.
		DebugConsoleTests.Drag(low, low + new Vector3(0, 30, 0));
		Assert.Equal(15, list.Scroll);
		DebugConsoleTests.Drag(low, high);
		Assert.Equal(end, list.Scroll);
		Assert.Equal(end, list.Root.localPosition.y);
		DebugConsoleTests.Drag(high, low);
		Assert.Equal(0, list.Scroll);

		DebugConsoleTests.Drag(low, high);
		DebugConsoleTests.Click(rows.Single(r => r.Text.text == "GameCamera").openSubButton);
		Assert.Equal(0, list.Root.localPosition.y);
		DebugConsoleTests.Drag(low, high);
		Assert.Equal(0, list.Scroll);
	}

	[Fact]
	public void ToolbarSpritesAndTextBuildTheirQuadsFromTheTopLeft()
	{
		TestWorld.NewDataFolder();
		TestWorld.StartSandbox();
		DMainView main = (DMainView)DSys.Instance.mainView;
		DToolbar toolbar = main.GetComponentInChildren<DToolbar>();
		DButton folder = DebugConsoleTests.Button(main, "cFileView"), game = DebugConsoleTests.Button(main, "cGameView");

		Assert.Equal("0,0 480,0 0,-20 480,-20", Points(Mesh(toolbar).vertices));
		Assert.Equal("0.254,0.328 0.316,0.328 0.254,0.203 0.316,0.203", Points(Mesh(toolbar).uv));

		string[] handlers = { "cFileView", "cObjectListView", "cGameView", "cLock", "cHide" };
		DButton[] buttons = handlers.Select(h => DebugConsoleTests.Button(main, h)).ToArray();
		// Buttons are 16 wide from a margin of 2, so 2 + 16 = 18 puts the object list flush with
		// the folder, and the game button follows after a gap of 5. The right side counts inwards:
		// lock sits at 480 - 2 - 16 = 462 and hide flush beside it at 446.
		Assert.Equal(new[] { 2f, 18f, 39f, 462f, 446f }, buttons.Select(b => b.X));
		DSprite.SpriteId[] backs = { DSprite.SpriteId.ButtonLeft, DSprite.SpriteId.ButtonRight, DSprite.SpriteId.Button1, DSprite.SpriteId.ButtonRight, DSprite.SpriteId.ButtonLeft };
		Assert.Equal(backs.Select(DSprite.GetUV), buttons.Select(b => b.Back.uv));

		// Three columns span four vertex pairs, and each column is two triangles built from top
		// vertices i and i+1 and bottom vertices i+4 and i+5.
		Assert.Equal("0,0 6.156,0 9.844,0 16,0 0,-16 6.156,-16 9.844,-16 16,-16", Points(Mesh(folder).vertices));
		Assert.Equal(new[] { 0, 1, 5, 0, 5, 4, 1, 2, 6, 1, 6, 5, 2, 3, 7, 2, 7, 6 }, Mesh(folder).triangles);
		Assert.Equal("0.49,0.328 0.53,0.328 0.556,0.328 0.596,0.328 0.49,0.223 0.53,0.223 0.556,0.223 0.596,0.223", Points(Mesh(folder).uv));
		Assert.Equal("8,-8 16,16", Points(new[] { folder.Box.center, folder.Box.size }));

		DSprite icon = folder.GetComponentsInChildren<DSprite>().Single(s => s.name == "icon");
		Assert.Equal("8,-8", Points(new[] { icon.transform.localPosition }));
		Assert.Equal("-4.8,4.8 4.8,4.8 -4.8,-4.8 4.8,-4.8", Points(Mesh(icon).vertices));

		DText text = game.GetComponentInChildren<DText>();
		Assert.Equal("Game", text.text);
		Vector3[] quads = Mesh(text).vertices;
		// Four letters give four quads of four vertices each, every letter 3.22 wide, so the word
		// spans 12.88 centred on 0. Text quads run clockwise from top-left, so vertex 14, the
		// third of the last quad, is its bottom-right corner.
		Assert.Equal(16, quads.Length);
		Assert.Equal("-6.44,3.36 -3.22,3.36 -3.22,-3.36 -6.44,-3.36", Points(quads.Take(4)));
		Assert.Equal("6.44,-3.36", Points(new[] { quads[14] }));
		Assert.Equal("0.844,0.904 0.889,0.904 0.889,0.811 0.844,0.811", Points(Mesh(text).uv.Take(4)));
		Assert.All(Mesh(text).colors, c => Assert.Equal(DGUI.contentColor, c));

		Assert.Equal(new Rect(240, 196, 23, 48), DFont.CharRect('~'));
		Assert.Equal(DFont.CharRect(' '), DFont.CharRect('\u00e9'));
	}

	static Mesh Mesh(Component part)
	{
		return part.GetComponent<MeshFilter>().sharedMesh;
	}

	static string Points(IEnumerable<Vector3> points)
	{
		return string.Join(" ", points.Select(p => F(p.x) + "," + F(p.y)));
	}

	static string Points(IEnumerable<Vector2> points)
	{
		return string.Join(" ", points.Select(p => F(p.x) + "," + F(p.y)));
	}

	static string F(float value)
	{
		// Keeps at most three decimals, drops trailing zeros and uses the invariant culture: 0.5f
		// gives 0.5 and 480f gives 480.
		return value.ToString("0.###", CultureInfo.InvariantCulture);
	}
}
