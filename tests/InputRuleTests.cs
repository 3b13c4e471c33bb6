using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of the game's own input and deal classes that the board jobs rest on.
/// </summary>
public class InputRuleTests {

	[Fact]
	public void ShuffledOrderGivesEachOfThe36FacesToTwoOfThe72Pairs() {
		var xOrder = new RandomOrder(72);
		for (int xRound = 0; xRound < 3; xRound++) {
			xOrder.ShuffleOrder();
			int[] xEntries = Enumerable.Range(0, 72).Select(theIndex => xOrder[theIndex]).ToArray();
			Assert.Equal(Enumerable.Range(0, 72), xEntries.OrderBy(theEntry => theEntry));
			Assert.All(xEntries.GroupBy(theEntry => theEntry % 36), theGroup => Assert.Equal(2, theGroup.Count()));
		}
	}

	/// <summary>
	/// Three boxes stacked under the pointer: a click passes type 0, is taken by the first type 1,
	/// and goes no further than a type 2.
	/// </summary>
	[Theory]
	[InlineData(0, 1, 1, "middle")]
	[InlineData(1, 1, 1, "top")]
	[InlineData(2, 1, 1, "")]
	[InlineData(0, 0, 1, "bottom")]
	public void ClickPassesTypeZeroIsTakenByTypeOneAndStoppedByTypeTwo(int theTop, int theMiddle, int theBottom, string theTaker) {
		string xTaker = "";
		var xCamera = new GameObject("Main Camera", typeof(Camera));
		var xMaster = new GameObject("GameMaster", typeof(MouseClickDispatcher));
		var xRoots = new List<GameObject> { xCamera, xMaster };
		foreach (var (xName, xType, xHeight) in new[] { ("top", theTop, 2f), ("middle", theMiddle, 1f), ("bottom", theBottom, 0f) }) {
			var xBox = new GameObject(xName, typeof(BoxCollider), typeof(MouseClickReceiver));
			xBox.transform.localPosition = new Vector3(0f, xHeight, 0f);
			var xReceiver = xBox.GetComponent<MouseClickReceiver>();
			xReceiver.SetDelegate(theButton => xTaker += xName + theButton, null, null, null);
			xReceiver.SetTargetType(xType);
			xRoots.Add(xBox);
		}
		try {
			Engine.Load(xRoots.ToArray());
			Engine.SetPointer(xCamera.GetComponent<Camera>().WorldToScreenPoint(new Vector3()));
			Engine.PressMouseButton(1);
			Engine.Step();
			Assert.Equal("", xTaker);
			xMaster.GetComponent<MouseClickDispatcher>().SetActive(true);
			Engine.PressMouseButton(1);
			Engine.Step();
			Assert.Equal(theTaker.Length == 0 ? "" : theTaker + "1", xTaker);
		} finally {
			Engine.Unload();
		}
	}
}
