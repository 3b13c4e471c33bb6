/*
 * Launches a session, checks the starting buttons and that the shown deal holds each face 0 to 35
 * four times, then relaunches on the same prefs file and expects that deal again.
 */
using System.IO;
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class LaunchTests {

	[Fact]
	public void LaunchOpensTheGameWithASavedValidDealThatTheNextLaunchShowsAgain() {
		int[] xFaces;
		string xPrefs;
		using (var xSession = new Session()) {
			xPrefs = xSession.itsPrefs;
			Assert.True(xSession.Get<Button>("GameCanvas/StartButton").interactable);
			Assert.True(xSession.Get<Button>("GameCanvas/QuitButton").interactable);
			Assert.False(xSession.Get<Button>("GameCanvas/UndoButton").interactable);
			xFaces = xSession.ShownFaces();
			Assert.All(xFaces, theFace => Assert.InRange(theFace, 0, 35));
			Assert.All(xFaces.GroupBy(theFace => theFace), theGroup => Assert.Equal(4, theGroup.Count()));
		}
		// The saved line is tab-separated: key, type, then the faces joined by commas.
		Assert.Contains("UserPrefs_SaveData\tstring\t" + string.Join(",", xFaces), File.ReadAllText(xPrefs));
		using (var xSecond = new Session(xPrefs)) {
			Assert.Equal(xFaces, xSecond.ShownFaces());
		}
	}
}
