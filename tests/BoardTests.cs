/*
 * Drives the board game end to end to check its rules: each test opens a Session on a prefs file
 * holding a chosen deal, sends clicks, button presses and wheel steps through Run, and reads back
 * cube presence, colours, positions, button states and the sounds named in Run's output. Cube ids
 * are tied to places on a half-step grid once, from a launched board, and cached in a static
 * dictionary that every test shares. SolvingOrder lists 72 pairs that clear the board in turn,
 * SolvingDeal gives each pair a face so that this order works, and DeadendDeal builds a board that
 * leaves no move after one pair.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The board jobs, played through the start on deals written into its PlayerPrefs.
/// </summary>
public class BoardTests {

	/// <summary>
	/// Filled by the first Id call and kept across tests; keys are a cube's local x and z doubled,
	/// so half-unit offsets become whole steps, with its local y as the layer.
	/// </summary>
	private static Dictionary<(int x, int y, int z), int> itsIds;

	/// <summary>
	/// The cube id at a place of the half-step grid (x 0-28, y 0-14, layer z 0-4), read off a
	/// launched board.
	/// </summary>
	private static int Id(int theX, int theY, int theZ) {
		// For example, a cube at local position (6.5, 4, 3.5) is stored under (13, 7, 4); asking
		// for a place with no cube makes the dictionary lookup throw KeyNotFoundException.
		if (itsIds == null) {
			itsIds = new Dictionary<(int x, int y, int z), int>();
			using var xSession = new Session();
			for (int xId = 0; xId < 144; xId++) {
				Vector3 xPlace = xSession.Find(Session.CubePath(xId)).transform.localPosition;
				itsIds[(Mathf.RoundToInt(xPlace.x * 2), Mathf.RoundToInt(xPlace.z * 2), Mathf.RoundToInt(xPlace.y))] = xId;
			}
		}
		return itsIds[(theX, theY, theZ)];
	}

	private static int Id((int x, int y, int z) thePlace) => Id(thePlace.x, thePlace.y, thePlace.z);

	/// <summary>
	/// 72 pairs that can be removed in this order: the top cube with the left single, then each
	/// layer from the top, each row from its ends inwards.
	/// </summary>
	private static List<(int one, int two)> SolvingOrder() {
		// Pair 0 gets face 0 in the solving deal, so the top cube and the left single can be taken
		// first.
		var xPairs = new List<(int one, int two)> { (Id(13, 7, 4), Id(0, 7, 0)) };
		void Row(int theY, int theZ, int theFirstX, int theLastX) {
			// Pairs a row from both ends inwards, one cube (two half steps) at a time, stopping
			// when the ends meet or cross; Row(0, 0, 2, 24) gives six pairs, from (2, 24) to (12,
			// 14).
			for (int xLeft = theFirstX, xRight = theLastX; xLeft < xRight; xLeft += 2, xRight -= 2) {
				xPairs.Add((Id(xLeft, theY, theZ), Id(xRight, theY, theZ)));
			}
		}
		foreach (var xY in new[] { 6, 8 }) { Row(xY, 3, 12, 14); }
		for (int xY = 4; xY <= 10; xY += 2) { Row(xY, 2, 10, 16); }
		for (int xY = 2; xY <= 12; xY += 2) { Row(xY, 1, 8, 18); }
		Row(0, 0, 2, 24); Row(2, 0, 6, 20); Row(4, 0, 4, 22); Row(10, 0, 4, 22); Row(12, 0, 6, 20); Row(14, 0, 2, 24);
		// The right singles go with the left ends of rows 6 and 8, which the left single's removal
		// has opened, as the free-cube test shows.
		xPairs.Add((Id(28, 7, 0), Id(2, 6, 0)));
		xPairs.Add((Id(26, 7, 0), Id(2, 8, 0)));
		// From x 4 to 24 each of these rows holds 11 cubes, so five pairs leave x 14 in each; the
		// last pair takes both, making 72 pairs in all.
		Row(6, 0, 4, 24); Row(8, 0, 4, 24);
		xPairs.Add((Id(14, 6, 0), Id(14, 8, 0)));
		return xPairs;
	}

	/// <summary>
	/// The solving order's deal: pair k has face k % 36.
	/// </summary>
	private static string SolvingDeal() {
		int[] xFaces = new int[144];
		List<(int one, int two)> xPairs = SolvingOrder();
		// Each face goes to two pairs and so to four cubes: pair 37 has face 1, like pair 1. The
		// string lists the faces in cube id order.
		for (int xPair = 0; xPair < 72; xPair++) { xFaces[xPairs[xPair].one] = xFaces[xPairs[xPair].two] = xPair % 36; }
		return string.Join(",", xFaces);
	}

	/// <summary>
	/// The free cubes of a full board: the ends of each row that nothing covers, and the top cube.
	/// </summary>
	private static List<int> FreeAtStart() {
		// 35 cubes: three singles, both ends of six layer-0 rows, and both ends of every layer-1
		// and layer-2 row; rows 6 and 8 of layer 0 are closed at both ends at the start.
		var xFree = new List<int> { Id(13, 7, 4), Id(0, 7, 0), Id(28, 7, 0) };
		foreach (var (xY, xLeft, xRight) in new[] { (0, 2, 24), (2, 6, 20), (4, 4, 22), (10, 4, 22), (12, 6, 20), (14, 2, 24) }) {
			xFree.AddRange(new[] { Id(xLeft, xY, 0), Id(xRight, xY, 0) });
		}
		for (int xY = 2; xY <= 12; xY += 2) { xFree.AddRange(new[] { Id(8, xY, 1), Id(18, xY, 1) }); }
		for (int xY = 4; xY <= 10; xY += 2) { xFree.AddRange(new[] { Id(10, xY, 2), Id(16, xY, 2) }); }
		return xFree;
	}

	/// <summary>
	/// A deal whose only alike free pair is the ends of a middle row of layer 2; taking them frees
	/// nothing, and leaves no two free cubes alike.
	/// </summary>
	private static string DeadendDeal() {
		// -1 marks a cube that has no face yet.
		int[] xFaces = Enumerable.Repeat(-1, 144).ToArray();
		int[] xCount = new int[36];
		void Give(int theId, int theFace) { xFaces[theId] = theFace; xCount[theFace]++; }
		Give(Id(10, 6, 2), 0);
		Give(Id(16, 6, 2), 0);
		foreach (var xId in FreeAtStart()) {
			// Counting the faces already in use gives each other free cube a face no free cube has
			// yet: with face 0 taken the first gets 1, the next 2, up to 33 for the 33 free cubes
			// left.
			if (xFaces[xId] < 0) { Give(xId, xCount.Count(theCount => 0 < theCount)); }
		}
		for (int xId = 0; xId < 144; xId++) {
			// Each remaining cube takes the lowest face still under four: face 0 gets two more,
			// faces 1 to 33 three each, faces 34 and 35 four each, which is 109 cubes, so every
			// face ends with four.
			if (xFaces[xId] < 0) { Give(xId, Enumerable.Range(0, 36).First(theFace => xCount[theFace] < 4)); }
		}
		return string.Join(",", xFaces);
	}

	/// <summary>
	/// Button 0 is the left mouse button and 1 the right, as the right-click test uses.
	/// </summary>
	private static string Click(int theId, int theButton = 0) => $"click {Session.CubePath(theId)} {theButton}";

	private static bool Present(Session theSession, int theId) => theSession.Shown(Session.CubePath(theId) + "/CubeBody");

	private static Color CubeColour(Session theSession, int theId) => theSession.Get<MeshRenderer>(Session.CubePath(theId) + "/CubeBody/Cube").material.color;

	private static bool Clickable(Session theSession, int theId) => theSession.Get<MouseClickReceiver>(Session.CubePath(theId) + "/CubeBody").RefTargetType() == 1;

	private static bool Usable(Session theSession, string theButton) => theSession.Get<Button>("GameCanvas/" + theButton).interactable;

	[Fact]
	public void FreeCubesHaveNothingOnTopAndOneSideOpen() {
		using var xSession = new Session(Session.NewPrefs(SolvingDeal()));
		HashSet<int> Free() => Enumerable.Range(0, 144).Where(theId => xSession.Cube(theId).RefFree()).ToHashSet();
		Assert.Equal(FreeAtStart().ToHashSet(), Free());
		// Without the top cube the four under it are free; without the left single, the two rows
		// beside it open on their left.
		xSession.Run(Click(Id(13, 7, 4)), Click(Id(0, 7, 0)));
		// Skip(2) drops the top cube and the left single, the first two entries of FreeAtStart,
		// which were just removed.
		var xExpected = FreeAtStart().Skip(2).Concat(new[] { Id(12, 6, 3), Id(14, 6, 3), Id(12, 8, 3), Id(14, 8, 3), Id(2, 6, 0), Id(2, 8, 0) });
		Assert.Equal(xExpected.ToHashSet(), Free());
	}

	[Fact]
	public void SelectColoursTheCubeAndLeavesOnlyFreeCubesOfItsFaceClickable() {
		using var xSession = new Session(Session.NewPrefs(SolvingDeal()));
		Color xPlain = CubeColour(xSession, 143);
		Assert.Contains("sound: Block", xSession.Run(Click(143)));
		Assert.Equal(new Color32(255, 238, 221, 255), (Color32)CubeColour(xSession, 143));
		// Pair 0 of the solving deal is the top cube (id 143) and the left single, both face 0, so
		// while the top cube is selected these two are the only clickable cubes.
		Assert.Equal(new[] { Id(0, 7, 0), 143 }, Enumerable.Range(0, 144).Where(theId => Clickable(xSession, theId)));
		// Blocked on both sides, and a free cube of another face: neither takes the click, and the
		// click reaches no ground either, so the selection stays.
		Assert.DoesNotContain("sound", xSession.Run(Click(Id(4, 0, 0)), Click(Id(2, 0, 0))));
		Assert.NotEqual(xPlain, CubeColour(xSession, 143));
		Assert.Contains("sound: Free", xSession.Run(Click(143)));
		Assert.Equal(xPlain, CubeColour(xSession, 143));
		// Select again so that the ground click below has a selection to drop.
		xSession.Run(Click(143));
		Assert.Contains("sound: Free", xSession.Run("click GameField/GameGround"));
		Assert.Equal(xPlain, CubeColour(xSession, 143));
		Assert.True(Clickable(xSession, Id(2, 0, 0)));
		// A free cube that is locked and then freed takes clicks again.
		xSession.Cube(Id(2, 0, 0)).LockCube();
		xSession.Cube(Id(2, 0, 0)).FreeCube();
		Assert.True(Clickable(xSession, Id(2, 0, 0)));
	}

	[Fact]
	public void RemoveUndoAndRedoByButtonsAndWheel() {
		using var xSession = new Session(Session.NewPrefs(SolvingDeal()));
		List<(int one, int two)> xPairs = SolvingOrder();
		// On a fresh board there is nothing to undo, so the wheel down only beeps.
		Assert.Contains("sound: Beep", xSession.Run("wheel -1"));
		Assert.Contains("Remove", xSession.Run(Click(xPairs[0].one), Click(xPairs[0].two)));
		Assert.False(Present(xSession, xPairs[0].one) || Present(xSession, xPairs[0].two));
		Assert.True(Usable(xSession, "UndoButton") && Usable(xSession, "UndoAllButton"));
		xSession.Run(Click(xPairs[1].one), Click(xPairs[1].two));
		Assert.Contains("sound: Undo", xSession.Run("press GameCanvas/UndoButton"));
		Assert.True(Present(xSession, xPairs[1].one) && Usable(xSession, "RedoButton"));
		Assert.Contains("sound: Redo", xSession.Run("wheel 1"));
		Assert.False(Present(xSession, xPairs[1].one));
		Assert.Contains("sound: Undo", xSession.Run("wheel -1"));
		xSession.Run("press GameCanvas/UndoAllButton");
		Assert.True(Present(xSession, xPairs[0].one) && !Usable(xSession, "UndoButton"));
		xSession.Run("press GameCanvas/RedoAllButton");
		Assert.False(Present(xSession, xPairs[1].two) || Usable(xSession, "RedoButton"));
		// This leaves pair 1 undone with its redo pending; taking the pair again by clicks, in the
		// other order, must drop that redo, so the wheel up then only beeps.
		xSession.Run("press GameCanvas/UndoButton", "press GameCanvas/RedoButton", "press GameCanvas/UndoButton");
		xSession.Run(Click(xPairs[1].two), Click(xPairs[1].one));
		Assert.False(Usable(xSession, "RedoButton"));
		Assert.Contains("sound: Beep", xSession.Run("wheel 1"));
	}

	[Fact]
	public void StartButtonDealsANewValidBoardAndSavesIt() {
		string xDeal = SolvingDeal();
		string xPrefs = Session.NewPrefs(xDeal);
		string xShown;
		using (var xSession = new Session(xPrefs)) {
			Assert.Equal(xDeal, string.Join(",", xSession.ShownFaces()));
			xSession.Run("press GameCanvas/StartButton", "wait 1");
			xShown = string.Join(",", xSession.ShownFaces());
		}
		// The new deal differs from the saved one, uses each face exactly four times, and is
		// written to the prefs file as a value after a tab.
		Assert.NotEqual(xDeal, xShown);
		Assert.All(xShown.Split(',').GroupBy(theFace => theFace), theGroup => Assert.Equal(4, theGroup.Count()));
		Assert.Contains("\t" + xShown, File.ReadAllText(xPrefs));
	}

	[Theory]
	[InlineData("count")]
	[InlineData("range")]
	[InlineData("number")]
	[InlineData("four")]
	public void BrokenSavedDealGivesANewDeal(string theFault) {
		string[] xFaces = SolvingDeal().Split(',');
		// count leaves 143 faces, range uses 36, outside the faces 0 to 35, number puts in text
		// that is no number, and four sets cube 5 to face 0, or to 1 when cube 6 has 0.
		switch (theFault) {
		case "count": xFaces = xFaces.Skip(1).ToArray(); break;
		case "range": xFaces[5] = "36"; break;
		case "number": xFaces[5] = "x"; break;
		case "four": xFaces[5] = xFaces[6] == "0" ? "1" : "0"; break;
		}
		string xBroken = string.Join(",", xFaces);
		using var xSession = new Session(Session.NewPrefs(xBroken));
		int[] xShown = xSession.ShownFaces();
		Assert.NotEqual(xBroken, string.Join(",", xShown));
		Assert.All(xShown.GroupBy(theFace => theFace), theGroup => Assert.Equal(4, theGroup.Count()));
	}

	/// <summary>
	/// Rated by the undos: none gives ClearImage1, one of a pair on layers 0 or 4 ClearImage2, one
	/// of a pair on layers 1 to 3 ClearImage3.
	/// </summary>
	[Theory]
	[InlineData(-1, "ClearImage1")]
	[InlineData(0, "ClearImage2")]
	[InlineData(1, "ClearImage3")]
	public void ClearingTheBoardShowsItsRatingAndMarksTheSave(int theUndonePair, string theImage) {
		string xPrefs = Session.NewPrefs(SolvingDeal());
		using (var xSession = new Session(xPrefs)) {
			List<(int one, int two)> xPairs = SolvingOrder();
			string xOutput = "";
			for (int xPair = 0; xPair < 72; xPair++) {
				xOutput = xSession.Run(Click(xPairs[xPair].one), Click(xPairs[xPair].two));
				// -1 never matches, so nothing is undone; pair 0 is the top cube with the left
				// single (layers 4 and 0), and pair 1 the first layer-3 pair.
				if (xPair == theUndonePair) { xSession.Run("press GameCanvas/UndoButton", "press GameCanvas/RedoButton"); }
			}
			Assert.Contains("Clear", xOutput);
			// Exactly one of the four result images may show, and it must be the expected one.
			Assert.Equal(new[] { theImage }, new[] { "ClearImage1", "ClearImage2", "ClearImage3", "DeadendImage" }.Where(theName => xSession.Shown("GameCanvas/" + theName)));
		}
		// Once the board is cleared, the saved deal's value starts with '*', and a session opened
		// on that file still shows four cubes of each face.
		Assert.Contains("UserPrefs_SaveData\tstring\t*", File.ReadAllText(xPrefs));
		using (var xNext = new Session(xPrefs)) {
			Assert.All(xNext.ShownFaces().GroupBy(theFace => theFace), theGroup => Assert.Equal(4, theGroup.Count()));
		}
	}

	[Fact]
	public void DeadEndShowsWithItsFlashGoesWithUndoAndComesBackWithRedo() {
		using var xSession = new Session(Session.NewPrefs(DeadendDeal()));
		xSession.Run(Click(Id(10, 6, 2)));
		GameObject xCover = xSession.Find("GameCanvas/DeadendCover");
		bool xFlashed = false;
		// The second click goes to the engine frame by frame instead of through Run, so the cover
		// can be caught while it flashes; the button is held for the first step and released after
		// it, over 50 frames.
		Engine.SetPointer(Camera.main.WorldToScreenPoint(xSession.Find(Session.CubePath(Id(16, 6, 2))).transform.position));
		Engine.PressMouseButton(0);
		for (int xFrame = 0; xFrame < 50; xFrame++) {
			Engine.Step();
			Engine.ReleaseMouseButton(0);
			xFlashed |= xCover.activeSelf;
		}
		Assert.True(xFlashed && !xCover.activeSelf);
		Assert.Contains("Deadend", xSession.Run("wait 0"));
		Assert.True(xSession.Shown("GameCanvas/DeadendImage"));
		xSession.Run("press GameCanvas/UndoButton");
		Assert.False(xSession.Shown("GameCanvas/DeadendImage"));
		xSession.Run("wheel 1");
		Assert.True(xSession.Shown("GameCanvas/DeadendImage"));
	}

	[Fact]
	public void RightClickSlidesTheTopCubeAsideAndBackAndNoOtherCube() {
		using var xSession = new Session(Session.NewPrefs(SolvingDeal()));
		Transform xTop = xSession.Find(Session.CubePath(143)).transform;
		Vector3 xBase = xTop.position;
		Assert.DoesNotContain("sound", xSession.Run(Click(143, 1)));
		// The right click moves the top cube 2 units left at once, to within three decimals, and
		// after "wait 2" it is back exactly.
		Assert.Equal(xBase.x - 2f, xTop.position.x, 3);
		xSession.Run("wait 2");
		Assert.Equal(xBase.x, xTop.position.x);
		Transform xSingle = xSession.Find(Session.CubePath(Id(0, 7, 0))).transform;
		Vector3 xSingleBase = xSingle.position;
		Assert.DoesNotContain("sound", xSession.Run(Click(Id(0, 7, 0), 1)));
		// A cube other than the top one does not move on a right click and stays free.
		Assert.Equal(xSingleBase.x, xSingle.position.x);
		Assert.True(xSession.Cube(Id(0, 7, 0)).RefFree());
	}
}
