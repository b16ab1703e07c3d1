/*
 * Drives the debug console only through simulated mouse input: each helper sets the mouse with
 * Input.SetMouse and advances the sandbox by whole frames with TestWorld.Step. Each test makes a
 * fresh data folder before starting the sandbox, then reaches views by unlocking with the gesture
 * and clicking main view buttons. Buttons are found by the view and handler method their WasDown
 * delegate points at, and are clicked at the screen pixel that Program.ScreenPoint gives for their
 * box centre. Rows are found by their label text.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J35-J38: the debug console of the example's scene (DSys, its camera and views), unlocked with the rotary gesture
// and driven by clicks through its camera's box raycast: unlock, show, hide, lock; the file browser; the object
// browser; the game actions.
public class DebugConsoleTests
{
	// The gesture's lead-in radius in pixels (the code needs more than 100).
	internal const float Reach = 150;

	[Fact]
	public void GestureCodeUnlocksTheConsoleWhichHidesAndLocks()
	{
		// The fresh folder comes before the sandbox starts, so the pref file is absent and the
		// File.Exists check below holds.
		TestWorld.NewDataFolder();
		string pref = Application.persistentDataPath + "/dsys/dsys_pref.txt";
		TestWorld.StartSandbox();
		DViewController main = DSys.Instance.mainView;

		// Two runs of 3 turns in the same direction, 276 degrees counter-clockwise in all with no
		// reversal; the test expects a Lock line in the log, the view still hidden and nothing
		// saved.
		Gesture(Reach, 3, 3);
		Assert.Contains("Lock", TestWorld.Log);
		Assert.False(main.Visible);
		Assert.False(File.Exists(pref));

		// The unlock code is 138 degrees counter-clockwise, 46 back clockwise, then 322
		// counter-clockwise; only after it is unlocked=True saved.
		Gesture(Reach, 3, -1, 7);
		Assert.True(main.Visible);
		Assert.Equal(new[] { "unlocked=True" }, File.ReadAllLines(pref));

		Click(Button(main, "cHide"));
		Assert.False(main.Visible);
		// Once unlocked, a single run of 8 turns (368 degrees) shows the hidden console again.
		Gesture(Reach, 8);
		Assert.True(main.Visible);

		Click(Button(main, "cLock"));
		Assert.False(main.Visible);
		Assert.Equal(new[] { "unlocked=False" }, File.ReadAllLines(pref));
		// After cLock the same 8-turn gesture no longer shows it.
		Gesture(Reach, 8);
		Assert.False(main.Visible);
	}

	[Fact]
	public void FileBrowserOpensAFolderDeletesAFileAndGoesUp()
	{
		TestWorld.NewDataFolder();
		string data = Application.persistentDataPath;
		Directory.CreateDirectory(data + "/saves");
		File.WriteAllText(data + "/saves/old.txt", "old");
		// 1536 bytes is 1.5 x 1024, which gives the "1.5 kb" expected below.
		File.WriteAllBytes(data + "/notes.txt", new byte[1536]);
		File.WriteAllBytes(data + "/shot.png", new byte[16]);
		TestWorld.StartSandbox();
		DFileView files = Open<DFileView>("cFileView");
		DButton delete = Button(files, "cDelete");

		Assert.Contains(data + "/saves", Rows(files).Select(r => r.SubText.text));
		Assert.Equal("1.5 kb", Row(files, "notes.txt").SubText.text);
		// Marking a file shows cDelete; opening another folder hides it again.
		Click(Row(files, "notes.txt").deleteButton);
		Assert.True(delete.Visible);
		Click(Row(files, "saves").openButton);
		Assert.False(delete.Visible);
		Assert.Equal(new[] { "old.txt" }, Rows(files).Select(r => r.Text.text));

		Click(Row(files, "old.txt").openButton);
		Assert.True(files.Visible);

		Click(Row(files, "old.txt").deleteButton);
		Click(delete);
		Assert.False(File.Exists(data + "/saves/old.txt"));
		Assert.True(File.Exists(data + "/notes.txt"));
		Assert.Empty(Rows(files));

		// Going up from saves lists the data folder again.
		Click(Button(files, "cFolderUp"));
		Assert.Contains("notes.txt", Rows(files).Select(r => r.Text.text));

		Click(Row(files, "shot.png").openButton);
		DImageView image = DSys.Instance.GetComponentsInChildren<DImageView>().Single();
		Assert.True(image.Visible);
		Click(Button(image, "cBack"));
		Assert.True(files.Visible);
		Assert.False(image.Visible);
	}

	[Fact]
	public void ObjectBrowserListsRootsOpensChildrenAndDeletesOne()
	{
		TestWorld.NewDataFolder();
		TestWorld.StartSandbox();
		GameObject crate = new GameObject("Crate");
		new GameObject("Lid").transform.parent = crate.transform;
		new GameObject("Rope").transform.parent = crate.transform;
		DObjectListView objects = Open<DObjectListView>("cObjectListView");
		int roots = Rows(objects).Length;

		// At the top level cFolderUp leaves the root list as it was.
		Click(Button(objects, "cFolderUp"));
		Assert.Equal(roots, Rows(objects).Length);
		Assert.Contains("GameCamera", Rows(objects).Select(r => r.Text.text));

		Click(Button(objects, "cRefresh"));
		Drag(new Vector3(100, 100, 0), new Vector3(100, 600, 0));
		// Crate has two children, Lid and Rope.
		Assert.Equal("2", Row(objects, "Crate").SubText.text);
		Click(Row(objects, "Crate").deleteButton);
		Click(((DObjectListItem)Row(objects, "Crate")).openSubButton);
		Assert.False(Button(objects, "cDelete").Visible);
		Assert.Equal(new[] { "Lid", "Rope" }, Rows(objects).Select(r => r.Text.text));

		Click(Row(objects, "Lid").deleteButton);
		Click(Button(objects, "cDelete"));
		Assert.Null(GameObject.Find("Lid"));
		Assert.Equal(new[] { "Rope" }, Rows(objects).Select(r => r.Text.text));
		Assert.NotNull(GameObject.Find("Crate"));
	}

	[Fact]
	public void GameActionsAddAHeartAndCallFacebook()
	{
		TestWorld.NewDataFolder();
		TestWorld.StartSandbox();
		DGameView game = Open<DGameView>("cGameView");
		DButton addHeart = Button(game, "cAddLive");
		int hearts = HeartsManager.Data.heartsCount;

		// Pressing over the button but lifting at (480, 320), away from it, must not add a heart.
		Input.SetMouse(Screen(addHeart), true);
		TestWorld.Step(1);
		Input.SetMouse(new Vector3(480, 320, 0), false);
		TestWorld.Step(2);
		Assert.Equal(hearts, HeartsManager.Data.heartsCount);

		Click(addHeart);
		Assert.Equal(hearts + 1, HeartsManager.Data.heartsCount);

		// Cleared so that only the four clicks below are compared, in click order.
		NativePlugin.Calls.Clear();
		Click(Button(game, "cCheckRequests"));
		Click(Button(game, "cSendRequest"));
		Click(Button(game, "cRequestToMe"));
		Click(Button(game, "cPost"));
		Assert.Equal(new[]
		{
			"Facebook_CheckRequests(True)",
			"Facebook_SendRequest(Title, Message, , { \\\"hearts\\\": \\\"1\\\" }, True)",
			"Facebook_SendRequest(Title, Message, to;123456789012345, { \\\"hearts\\\": \\\"1\\\" }, False)",
			"Facebook_Post(link;http://www.google.fi;name;Link)"
		}, NativePlugin.Calls);
	}

	// Presses at the screen centre, moves out to the radius, then turns in steps of 46 degrees (two frames each):
	// a positive count counter-clockwise, a negative one clockwise; then lifts.
	internal static void Gesture(float radius, params int[] turns)
	{
		Vector3 centre = new Vector3(UnityEngine.Screen.width * 0.5f, UnityEngine.Screen.height * 0.5f, 0);
		Input.SetMouse(centre, true);
		TestWorld.Step(1);
		// Zero matches the lead-in point, radius pixels to the right of the centre.
		float angle = 0;
		Input.SetMouse(centre + new Vector3(radius, 0, 0), true);
		TestWorld.Step(1);
		foreach (int turn in turns)
		{
			// Each turn takes two frames of 23 degrees; for (3, -1, 7) the angle runs 0, 138, 92,
			// 414 degrees over 22 frames, 25 with the press, lead-in and lift.
			for (int i = 0; i < System.Math.Abs(turn) * 2; i++)
			{
				angle += System.Math.Sign(turn) * 23 * Mathf.Deg2Rad;
				Input.SetMouse(centre + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * radius, true);
				TestWorld.Step(1);
			}
		}
		Input.SetMouse(centre, false);
		TestWorld.Step(1);
	}

	// Presses and lifts over the button, where the console's camera shows it, then lets new rows start.
	internal static void Click(DButton button)
	{
		Vector3 point = Screen(button);
		// A button off screen fails here instead of pressing some other point.
		Assert.InRange(point.x, 0, UnityEngine.Screen.width);
		Assert.InRange(point.y, 0, UnityEngine.Screen.height);
		Input.SetMouse(point, true);
		TestWorld.Step(1);
		Input.SetMouse(point, false);
		TestWorld.Step(2);
	}

	internal static void Drag(Vector3 from, Vector3 to)
	{
		Input.SetMouse(from, true);
		TestWorld.Step(1);
		// Four equal steps; from (100, 100) to (100, 600) the mouse passes y = 225, 350, 475 and
		// 600.
		for (int i = 1; i <= 4; i++)
		{
			Input.SetMouse(from + (to - from) * (i / 4f), true);
			TestWorld.Step(1);
		}
		Input.SetMouse(to, false);
		TestWorld.Step(1);
	}

	// The screen pixel under the centre of the button's box, for the console's orthographic camera.
	static Vector3 Screen(DButton button)
	{
		BoxCollider box = button.GetComponent<BoxCollider>();
		// box.center is in the button's local space, so it is moved into world space before
		// mapping to the screen.
		return Program.ScreenPoint(DSys.Instance.camera, box.transform.TransformPoint(box.center));
	}

	// Unlocks with the code, then clicks the main view's button with that handler.
	internal static T Open<T>(string handler) where T : DViewController
	{
		Gesture(Reach, 3, -1, 7);
		Click(Button(DSys.Instance.mainView, handler));
		// Single fails the test if that view type is missing under DSys or found more than once.
		T view = DSys.Instance.GetComponentsInChildren<T>().Single();
		Assert.True(view.Visible);
		return view;
	}

	internal static DButton Button(Component view, string handler)
	{
		// The cast makes == compare references; Single fails when no button, or more than one,
		// calls that handler on this view.
		return view.GetComponentsInChildren<DButton>().Single(b => b.WasDown != null && b.WasDown.Target == (object)view && b.WasDown.Method.Name == handler);
	}

	internal static DListItem[] Rows(Component view)
	{
		return view.GetComponentsInChildren<DListItem>();
	}

	static DListItem Row(Component view, string text)
	{
		// Single fails on a missing label or two rows with the same text.
		return Rows(view).Single(r => r.Text.text == text);
	}
}
