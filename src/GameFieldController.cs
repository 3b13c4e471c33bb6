/*
 * Runs a pair-matching board of 144 cubes. Awake builds the layered layout and each cube's blocker
 * list once. Each game either reloads a saved deal from PlayerPrefs or deals 36 symbols, four
 * cubes each, so that the pairs taken in dealing order can be removed one after another under the
 * same free test. Clicks move the field through FREE, SELECT and REMOVE. Each removed pair is
 * pushed onto an undo stack, and its point and limit drive undo, redo and the button states. The
 * coroutines raise itsClickGuard while they run and set the phase back to FREE at the end.
 */
using System;
using UnityEngine;
using static UnityEngine.Mathf;

public class GameFieldController : MonoBehaviour {

	/// <summary>
	/// Phases of the field: cube clicks act only in FREE or SELECT, and UNDO marks a running
	/// undo-all or redo-all.
	/// </summary>
	enum enumFieldPhase {
		INIT,
		CLOSE,
		OPEN,
		FREE,
		SELECT,
		REMOVE,
		UNDO
	}
	
	/// <summary>
	/// Outcome of the latest removal, kept so that redo can show the result again when the player
	/// steps forward to the end of the history.
	/// </summary>
	enum enumEndStatus {
		NONE,
		DEADEND,
		CLEAR
	}
	

	[SerializeField] private GameObject itsCubePrefab;
	[SerializeField] private CubeFaceManager itsCubeFaceManager;
	[SerializeField] private ResultDisplay itsResultDisplay;
	[SerializeField] private Material itsCubeMaterialBase, itsFaceMaterialBase;
	[SerializeField] private UiButtonSwitcher itsStartButton;
	[SerializeField] private UiButtonSwitcher itsUndoButton;
	[SerializeField] private UiButtonSwitcher itsUndoAllButton;
	[SerializeField] private UiButtonSwitcher itsRedoButton;
	[SerializeField] private UiButtonSwitcher itsRedoAllButton;
	[SerializeField] private GameObject itsClickGuard;

	/// <summary>
	/// Ten cube materials built in Awake: indexes 0 to 4 are greys and 5 to 9 are warmer tints.
	/// </summary>
	private Material[] itsCubeMaterial = new Material[10];
	/// <summary>
	/// One face material per cell of a 6 by 6 texture atlas, at index y * 6 + x.
	/// </summary>
	private Material[] itsFaceMaterial = new Material[36];

	private GameCubeController[] itsCubes = new GameCubeController[144];

	/// <summary>
	/// Layer (z from 0 to 4) of each cube, filled by MakeCubes and read by PileUpCubes and
	/// CommandUndo.
	/// </summary>
	private int[] itsCubeHeightTable = new int[144];
	/// <summary>
	/// Has 72 slots because 144 cubes make at most 72 pairs. Entries from itsUndoPoint up to
	/// itsUndoLimit - 1 are kept for redo until a new removal overwrites them.
	/// </summary>
	private (int one, int two)[] itsUndoStack = new (int, int)[72];
	private int[] itsUnfairStack = new int[72];
	private RandomOrder itsCubeOrder = new RandomOrder(72);

	private GroundClickProbe itsGround;
	private int itsSelect1, itsSelect2;

	private int itsUndoLimit;	// /// 進む限界。
	private int itsUndoPoint;	// /// 戻りステップ数。0:ゲーム開始直後。
	/// <summary>
	/// 0 means no undo before the clear, 1 means only pairs on layers 0 or 4 were undone, and 2
	/// means an undone pair touched layers 1 to 3. The value is shown as the result on clear.
	/// </summary>
	private int itsUnfairLevel;
	/// <summary>
	/// Set on clear; once it is true, undo no longer raises itsUnfairLevel.
	/// </summary>
	private bool itsClearFlag;

	private enumEndStatus itsEndStatus;

	private readonly string itsPrefsKey = "UserPrefs_SaveData";

	private enumFieldPhase itsPhase;

	private void Awake() {
		byte u;
		int x, y;

		for (x = 0; x < 5; x++) {
			itsCubeMaterial[x] = new Material(itsCubeMaterialBase);
			// Greys: x = 0 gives 17 * 7 = 119 and x = 4 gives 187.
			u = (byte)(17 * (7 + x));
			itsCubeMaterial[x].color = new Color32(u, u, u, 255);
			itsCubeMaterial[x + 5] = new Material(itsCubeMaterialBase);
			// Tints: x = 4 gives u = 255 and the color (255, 238, 221).
			u = (byte)(17 * (11 + x));
			itsCubeMaterial[x + 5].color = new Color32(u, (byte)(u - 17), (byte)(u - 34), 255);
		}

		for (y = 0; y < 6; y++) {
			for (x = 0; x < 6; x++) {
				int xIndex = y * 6 + x;
				itsFaceMaterial[xIndex] = new Material(itsFaceMaterialBase);
				// Offsets step 0.16601 per cell in both directions, so cell (5, 5) starts at about
				// 0.83.
				itsFaceMaterial[xIndex].mainTextureOffset = new Vector2(x * 0.16601f, y * 0.16601f);
				itsFaceMaterial[xIndex].name = "FaceMaterial_" + xIndex.ToString();
			}
		}

		itsCubeFaceManager.SetFaceMaterial(itsFaceMaterial);

		// Registers CubeClicked as the click callback for all cubes, together with both material
		// tables.
		GameCubeController.SetupClass(CubeClicked, itsCubeMaterial, itsFaceMaterial);

		MakeCubes();		
	}

	private void Start() {
		itsGround = transform.Find("GameGround").GetComponent<GroundClickProbe>();
		itsGround.SetDelegate(GroundClicked);

		GetComponent<MouseWheelInput>().SetDelegate(MouseWheel);

		// Clicks are ignored until OpenGame moves the field out of CLOSE.
		itsPhase = enumFieldPhase.CLOSE;
	}

	public void OpenGame() {
		itsPhase = enumFieldPhase.OPEN;
		itsStartButton.SetInteractable(true);
		// true lets the sequence resume a saved deal instead of dealing a new one.
		StartCoroutine(GameStartSequence(true));
	}

	public void CloseGame() {
		itsPhase = enumFieldPhase.CLOSE;
		itsStartButton.SetInteractable(false);
		foreach (var u in itsCubes) { u.SetPresent(false); }
	}

	/// <summary>
	/// Always deals a new layout, replacing any saved deal.
	/// </summary>
	public void CommandStart() {
		StartCoroutine(GameStartSequence(false));
	}

	/// <summary>
	/// Hides every cube, gets a deal (saved or new), shows the cubes, updates blockers and resets
	/// the undo history, with itsClickGuard up for the whole run.
	/// </summary>
	private System.Collections.IEnumerator GameStartSequence(bool theInitFlag) {

		itsClickGuard.SetActive(true);
		yield return null;

		itsUnfairLevel = 0;
		itsClearFlag = false;
		itsEndStatus = enumEndStatus.NONE;
		itsResultDisplay.SetResult(-1, false);
		foreach (var u in itsCubes) { u.SetPresent(false); }

		yield return null;

		// A saved deal is used only when theInitFlag is true and LoadCubes accepts it. Otherwise
		// PileUpCubes is retried one frame apart until it returns false, and the new deal is
		// saved.
		if (!(theInitFlag && LoadCubes())) {
			bool xFlag = true;
			while (xFlag) {
				xFlag = PileUpCubes();
				if (xFlag) { foreach (var u in itsCubes) { u.SetPresent(false); } }
				yield return null;
			}
			SaveCubes();
		}

		yield return new WaitForSeconds(theInitFlag ? 0.2f : 0.5f);

		foreach (var u in itsCubes) { u.SetPresent(true); }
		AudioClipPlayer.PlayPile();

		yield return new WaitForSeconds(0.1f);
		// TestBlocker runs only after every cube is shown again, because the dealing leaves them
		// all hidden.
		foreach (var u in itsCubes) { u.TestBlocker(); }

		itsUndoLimit = 0;
		itsUndoPoint = 0;
		
		SetUndoButton();

		itsPhase = enumFieldPhase.FREE;

		itsClickGuard.SetActive(false);
	}

	/// <summary>
	/// Deals by simulated play. Each round reruns TestBlocker, collects the free cubes, gives two
	/// of them the next symbol and hides them. Returns true when a round finds fewer than two free
	/// cubes, and the caller then retries with a fresh shuffle.
	/// </summary>
	private bool PileUpCubes() {
		int xCubeId, xCubeType, xCubeIndex;
		int[] xCubeIdTable = new int[144];

		itsCubeOrder.ShuffleOrder();

		foreach (var v in itsCubes) {
			v.SetPresent(true);
			v.SetType(-1);
		}

		for (xCubeType = 0; xCubeType < 72; xCubeType++) {
			// Symbol 0 to 35. If itsCubeOrder holds 0 to 71 once each, every symbol goes to two
			// pairs, which is four cubes.
			int xCubeSymbol = itsCubeOrder[xCubeType] % 36;

			foreach (var v in itsCubes) { v.TestBlocker(); }
			xCubeIndex = 0;
			for (xCubeId = 0; xCubeId < 144; xCubeId++) {
				if (itsCubes[xCubeId].RefFree()) {
					xCubeIdTable[xCubeIndex] = xCubeId;
					xCubeIndex++;
				}
			}

			int xRandomIndex;

			// With exactly two free cubes the first pick is index 0, and the second draw,
			// Random.Range(0, 1), can only be the other one.
			if (xCubeIndex <= 2) {
				if (xCubeIndex == 2) {
					xRandomIndex = 0;
				} else {
					print("PileUp error " + xCubeType.ToString() + " " + xCubeIndex.ToString());
					return true;
				}
			} else if (xCubeType < 68) {
				xRandomIndex = UnityEngine.Random.Range(0, xCubeIndex);
			} else {
				// The last pairs use thresholds: when there are no more free cubes than xTestPos,
				// the first free cube higher than xTestHeight is taken, or a random one if there
				// is none. For example, pair 70 with three free cubes prefers a cube above layer
				// 0.
				xRandomIndex = -1;
				int xTestPos, xTestHeight;
				switch (xCubeType) {
				case 68: xTestPos = 5; xTestHeight = 2; break;
				case 69: xTestPos = 4; xTestHeight = 1; break;
				case 70: xTestPos = 3; xTestHeight = 0; break;
				default: xTestPos = 6; xTestHeight = 3; break;
				}
				if (xTestPos < xCubeIndex) {
					xRandomIndex = UnityEngine.Random.Range(0, xCubeIndex);
				} else {
					for (int xIndex = 0; xIndex < xCubeIndex; xIndex++) {
						if (xTestHeight < itsCubeHeightTable[xCubeIdTable[xIndex]]) {
							xRandomIndex = xIndex;
							break;
						}
					}
					if (xRandomIndex < 0) {
						xRandomIndex = UnityEngine.Random.Range(0, xCubeIndex);
					}
				}
				if (xRandomIndex < 0) {
					print("PileUp error " + xCubeType.ToString() + " " + xCubeIndex.ToString());
					return true;
				}
			}

			xCubeId = xCubeIdTable[xRandomIndex];
			itsCubes[xCubeId].SetType(xCubeSymbol);
			itsCubes[xCubeId].SetPresent(false);
			// Swap-remove: the last free entry replaces the chosen one, so the second cube is
			// drawn from the remaining xCubeIndex - 1 entries and can't repeat the first.
			xCubeIdTable[xRandomIndex] = xCubeIdTable[xCubeIndex - 1];
			xCubeIndex--;

			xRandomIndex = UnityEngine.Random.Range(0, xCubeIndex);

			xCubeId = xCubeIdTable[xRandomIndex];
			itsCubes[xCubeId].SetType(xCubeSymbol);
			itsCubes[xCubeId].SetPresent(false);
		}
		return false;
	}

	/// <summary>
	/// Stores the 144 symbols as a comma-separated list in cube id order.
	/// </summary>
	private void SaveCubes() {
		int[] xCubeType = new int[144];

		for (int xCubeId = 0; xCubeId < 144; xCubeId++) { xCubeType[xCubeId] = itsCubes[xCubeId].RefType(); }

		PlayerPrefs.SetString(itsPrefsKey, string.Join(",", xCubeType));
	}

	/// <summary>
	/// Accepts the saved string only if it has 144 integer fields in 0 to 35, each symbol appears
	/// exactly four times, and the total is 4 * (0 + ... + 35) = 2520. Otherwise no cube is changed
	/// and false is returned. The default "-" and the "*" written on clear fail the length check.
	/// </summary>
	private bool LoadCubes() {
		bool xProperFlag = false;

		string xValue = PlayerPrefs.GetString(itsPrefsKey, "-");

		if (140 < xValue.Length) {
			string[] xFields = xValue.Split(',');

			if (xFields.Length == 144) {
				int[] xCubeType = new int[144];
				int[] xSymCnt = new int[36];

				bool xFlag = true;
				Array.Fill(xSymCnt, 0);

				int xTypeSum = 0;
				for (int xCubeId = 0; xCubeId < 144; xCubeId++) {
					if (int.TryParse(xFields[xCubeId], out xCubeType[xCubeId])) {
						if (0 <= xCubeType[xCubeId] && xCubeType[xCubeId] < 36) {
							xSymCnt[xCubeType[xCubeId]]++;
							xTypeSum += xCubeType[xCubeId];
						} else {
							xFlag = false;
							break;
						}
					} else {
						xFlag = false;
						break;
					}
				}

				if (xFlag) {
					foreach (var x in xSymCnt) { if (x != 4) { xFlag = false; break; } }
					if (xFlag && xTypeSum == 2520) {
						for (int xCubeId = 0; xCubeId < 144; xCubeId++) { itsCubes[xCubeId].SetType(xCubeType[xCubeId]); }
						xProperFlag = true;
					}
				}
			}
		}
		return xProperFlag;
	}

	/// <summary>
	/// A first click in FREE selects a cube and calls TestType with its symbol on every cube, and
	/// the ground then takes cancelling clicks. A second click on the same cube cancels the
	/// selection; a click on another cube starts removal of the pair.
	/// </summary>
	private void CubeClicked(int theCubeId) {
		if (itsPhase == enumFieldPhase.FREE) {
			int xCubeType = itsCubes[theCubeId].RefType();
			AudioClipPlayer.PlayBlock();
			itsSelect1 = theCubeId;
			itsCubes[itsSelect1].SelectCube();
			foreach (var v in itsCubes) { v.TestType(xCubeType);	}
			itsGround.SetActive(true);
			itsPhase = enumFieldPhase.SELECT;
		} else if (itsPhase == enumFieldPhase.SELECT) {
			itsGround.SetActive(false);
			if (theCubeId == itsSelect1) {
				AudioClipPlayer.PlayFree();
				FreeCubes();
			} else {
				AudioClipPlayer.PlayBlock();
				itsSelect2 = theCubeId;
				itsCubes[itsSelect1].SelectCube();
				itsCubes[itsSelect2].SelectCube();
				foreach (var v in itsCubes) { v.LockCube(); }
				itsPhase = enumFieldPhase.REMOVE;
				StartCoroutine(RemoveSequence());
			}
		}
	}

	/// <summary>
	/// Hides the selected pair after a short delay, records it at itsUndoPoint and cuts off any
	/// redo history by setting the limit to the new point.
	/// </summary>
	private System.Collections.IEnumerator RemoveSequence() {
		itsClickGuard.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		AudioClipPlayer.PlayRemove();
		itsCubes[itsSelect1].SetPresent(false);
		itsCubes[itsSelect2].SetPresent(false);
		yield return new WaitForSeconds(0.1f);
		foreach (var v in itsCubes) { v.TestBlocker();	}
		itsUndoStack[itsUndoPoint] = (itsSelect1, itsSelect2);
		itsUndoPoint++;
		itsUndoLimit = itsUndoPoint;
		// With fewer than 72 removals, play goes on only while some symbol has at least two cubes
		// reported by GetFreeType; otherwise it is a dead end, shown as result 3.
		if (itsUndoPoint < 72) {
			int[] xCount = new int[36];
			int xSum = 0;
			Array.Fill(xCount, 0);
			foreach (var v in itsCubes) {
				int xFreeType = v.GetFreeType();
				if (0 <= xFreeType) { xCount[xFreeType]++; }
			}
			foreach (var v in xCount) { if (2 <= v) { xSum++; } }
			if (xSum == 0) {
				itsEndStatus = enumEndStatus.DEADEND;
				yield return new WaitForSeconds(0.1f);
				itsResultDisplay.SetResult(3, true);
			} else {
				itsEndStatus = enumEndStatus.NONE;
			}
		} else {
			itsClearFlag = true;
			itsEndStatus = enumEndStatus.CLEAR;
			// The save is overwritten with "*", which LoadCubes rejects, so the next OpenGame
			// deals a new layout.
			PlayerPrefs.SetString(itsPrefsKey, "*");
			yield return new WaitForSeconds(0.25f);
			itsResultDisplay.SetResult(itsUnfairLevel, true);
		}
		SetUndoButton();
		itsPhase = enumFieldPhase.FREE;
		itsClickGuard.SetActive(false);
	}

	/// <summary>
	/// Ends a selection by calling FreeCube on every cube and returning to FREE.
	/// </summary>
	private void FreeCubes() {
		foreach (var v in itsCubes) { v.FreeCube(); }
		itsPhase = enumFieldPhase.FREE;
	}

	/// <summary>
	/// A pending selection is cancelled first, so the undo then proceeds from FREE.
	/// </summary>
	public void CommandUndo() {
		if (itsPhase == enumFieldPhase.SELECT) {
			itsGround.SetActive(false);
			FreeCubes();
		}
		if (itsPhase == enumFieldPhase.FREE && 0 < itsUndoPoint) {
			AudioClipPlayer.PlayUndo();
			itsResultDisplay.SetResult(-1, false);
			itsUndoPoint--;
			var xUndo = itsUndoStack[itsUndoPoint];
			itsCubes[xUndo.one].SetPresent(true);
			itsCubes[xUndo.two].SetPresent(true);
			// Before a clear, undo marks the game. Undoing a pair on layers 0 and 2 sets level 2;
			// a pair on layers 0 and 4 raises it to at least 1.
			if (!itsClearFlag) {
				int xLv1, xLv2;
				xLv1 = itsCubeHeightTable[xUndo.one];
				xLv2 = itsCubeHeightTable[xUndo.two];
				if ((0 < xLv1 && xLv1 < 4) || (0 < xLv2 && xLv2 < 4)) {
					itsUnfairLevel = 2;
				} else{
					itsUnfairLevel = Max(itsUnfairLevel, 1);
				}
			}
			foreach (var v in itsCubes) { v.TestBlocker(); }
			SetUndoButton();
		} else {
			AudioClipPlayer.PlayBeep();
		}
	}

	public void CommandUndoAll() {
		if (itsPhase == enumFieldPhase.SELECT) {
			itsGround.SetActive(false);
			FreeCubes();
		}
		if (itsPhase == enumFieldPhase.FREE && 0 < itsUndoPoint) {
			itsResultDisplay.SetResult(-1, false);
			itsPhase = enumFieldPhase.UNDO;
			StartCoroutine(UndoAllSequence());
		} else {
			AudioClipPlayer.PlayBeep();
		}
	}

	/// <summary>
	/// Restores pairs from newest to oldest, one every 0.1 seconds, then resets the point to 0. The
	/// limit is kept, so everything can still be redone.
	/// </summary>
	private System.Collections.IEnumerator UndoAllSequence() {
		itsClickGuard.SetActive(true);
		yield return null;
		for (int xIndex = itsUndoPoint - 1; 0 <= xIndex; xIndex--) {
			AudioClipPlayer.PlayUndo();
			var xUndo = itsUndoStack[xIndex];
			itsCubes[xUndo.one].SetPresent(true);
			itsCubes[xUndo.two].SetPresent(true);
			yield return new WaitForSeconds(0.1f);
		}
		itsUndoPoint = 0;
		foreach (var u in itsCubes) { u.TestBlocker(); }
		SetUndoButton();
		yield return null;
		itsPhase = enumFieldPhase.FREE;
		itsClickGuard.SetActive(false);
	}

	public void CommandRedo() {
		if (itsPhase == enumFieldPhase.SELECT) {
			itsGround.SetActive(false);
			FreeCubes();
		}
		if (itsPhase == enumFieldPhase.FREE && itsUndoPoint < itsUndoLimit) {
			AudioClipPlayer.PlayRedo();
			var xUndo = itsUndoStack[itsUndoPoint];
			itsCubes[xUndo.one].SetPresent(false);
			itsCubes[xUndo.two].SetPresent(false);
			itsUndoPoint++;
			foreach (var u in itsCubes) { u.TestBlocker(); }
			// Reaching the limit shows the stored end result again when the last recorded removal
			// ended in a dead end or a clear.
			if (itsUndoPoint == itsUndoLimit && itsEndStatus != enumEndStatus.NONE) {
				if (itsEndStatus == enumEndStatus.DEADEND) {
					itsResultDisplay.SetResult(3, false);
				} else {
					itsResultDisplay.SetResult(itsUnfairLevel, false);
				}
			}
			SetUndoButton();
		} else {
			AudioClipPlayer.PlayBeep();
		}
	}

	public void CommandRedoAll() {
		if (itsPhase == enumFieldPhase.SELECT) {
			itsGround.SetActive(false);
			FreeCubes();
		}
		if (itsPhase == enumFieldPhase.FREE && itsUndoPoint < itsUndoLimit) {
			itsPhase = enumFieldPhase.UNDO;
			StartCoroutine(RedoAllSequence());
		} else {
			AudioClipPlayer.PlayBeep();
		}
	}

	/// <summary>
	/// Hides every recorded pair from the point up to the limit, oldest first, then shows the end
	/// result if the history ends in one.
	/// </summary>
	private System.Collections.IEnumerator RedoAllSequence() {
		itsClickGuard.SetActive(true);
		yield return null;
		for (int xIndex = itsUndoPoint; xIndex < itsUndoLimit; xIndex++) {
			AudioClipPlayer.PlayRedo();
			var xUndo = itsUndoStack[xIndex];
			itsCubes[xUndo.one].SetPresent(false);
			itsCubes[xUndo.two].SetPresent(false);
			yield return new WaitForSeconds(0.1f);
		}
		itsUndoPoint = itsUndoLimit;
		foreach (var u in itsCubes) { u.TestBlocker(); }
		if (itsEndStatus != enumEndStatus.NONE) {
			if (itsEndStatus == enumEndStatus.DEADEND) {
				itsResultDisplay.SetResult(3, false);
			} else {
				itsResultDisplay.SetResult(itsUnfairLevel, false);
			}
		}
		SetUndoButton();
		yield return null;
		itsPhase = enumFieldPhase.FREE;
		itsClickGuard.SetActive(false);
	}

	private void MouseWheel(float theValue) {
		// A positive wheel value redoes one step; zero or a negative value undoes one.
		if (0.0f < theValue) { CommandRedo(); } else { CommandUndo(); }
	}

	/// <summary>
	/// Undo buttons need at least one removal behind the point; redo buttons need a step between
	/// the point and the limit.
	/// </summary>
	private void SetUndoButton() {
		if (0 < itsUndoPoint) {
			itsUndoButton.SetInteractable(true);
			itsUndoAllButton.SetInteractable(true);
		} else {
			itsUndoButton.SetInteractable(false);
			itsUndoAllButton.SetInteractable(false);
		}
		if (itsUndoPoint < itsUndoLimit) {
			itsRedoButton.SetInteractable(true);
			itsRedoAllButton.SetInteractable(true);
		} else {
			itsRedoButton.SetInteractable(false);
			itsRedoAllButton.SetInteractable(false);
		}
	}

	/// <summary>
	/// Only button 0 on the ground cancels a selection.
	/// </summary>
	private void GroundClicked(int theButton) {
		if (theButton == 0 && itsPhase == enumFieldPhase.SELECT) {
			AudioClipPlayer.PlayFree();
			itsGround.SetActive(false);
			FreeCubes();
		}
	}

	/// <summary>
	/// Places 144 cubes on a 29 by 15 by 5 grid with neighbors two cells apart. One cell is half a
	/// unit on the ground plane, and one layer is one unit high.
	/// </summary>
	private void MakeCubes() {
		int xPosX, xPosY, xPosZ;
		int[,,] xCubeMap = new int[29, 15, 5];

		(int x, int y, int z)[] xCubePosition = new (int x, int y, int z)[144];

		{
			Transform xCubeHub = transform.Find("GameCubes");
			string xBaseName = itsCubePrefab.name + "_";
			int xCubeId = 0;
			void MakeCube() {
				xCubeMap[xPosX, xPosY, xPosZ] = xCubeId;
				xCubePosition[xCubeId] = (xPosX, xPosY, xPosZ);
				GameObject xObj = Instantiate(itsCubePrefab, xCubeHub);
				xObj.name = xBaseName + xCubeId.ToString("D3");
				xObj.transform.localPosition = new Vector3(xPosX * 0.5f, xPosZ * 1.0f, xPosY * 0.5f);
				GameCubeController xCube = xObj.GetComponent<GameCubeController>();
				xCube.Setup(xCubeId, xPosZ);
				itsCubes[xCubeId] = xCube;
				itsCubeHeightTable[xCubeId] = xPosZ;
				xCubeId++;
			}
			for (xPosX = 0; xPosX < 29; xPosX++) {
				for (xPosY = 0; xPosY < 15; xPosY++) {
					for (xPosZ = 0; xPosZ < 5; xPosZ++) {
						xCubeMap[xPosX, xPosY, xPosZ] = -1;
					}
				}
			}
			// Layer 0 has 84 cubes in eight rows of 12, 8, 10, 12, 12, 10, 8 and 12.
			xPosZ = 0;
			xPosY = 0; for (xPosX = 2; xPosX < 25; xPosX += 2) { MakeCube(); }
			xPosY = 2; for (xPosX = 6; xPosX < 21; xPosX += 2) { MakeCube(); }
			xPosY = 4; for (xPosX = 4; xPosX < 23; xPosX += 2) { MakeCube(); }
			xPosY = 6; for (xPosX = 2; xPosX < 25; xPosX += 2) { MakeCube(); }
			xPosY = 8; for (xPosX = 2; xPosX < 25; xPosX += 2) { MakeCube(); }
			xPosY = 10; for (xPosX = 4; xPosX < 23; xPosX += 2) { MakeCube(); }
			xPosY = 12; for (xPosX = 6; xPosX < 21; xPosX += 2) { MakeCube(); }
			xPosY = 14; for (xPosX = 2; xPosX < 25; xPosX += 2) { MakeCube(); }
			xPosZ = 1;
			// Layers 1 to 3 are centred squares of 6 by 6, 4 by 4 and 2 by 2.
			for (xPosY = 2; xPosY < 13; xPosY += 2) { for (xPosX = 8; xPosX < 19; xPosX += 2) { MakeCube(); } }
			xPosZ = 2;
			for (xPosY = 4; xPosY < 11; xPosY += 2) { for (xPosX = 10; xPosX < 17; xPosX += 2) { MakeCube(); } }
			xPosZ = 3;
			for (xPosY = 6; xPosY < 9; xPosY += 2) { for (xPosX = 12; xPosX < 15; xPosX += 2) { MakeCube(); } }
			// Three extra cubes sit at y = 7, between rows 6 and 8. The single top cube at (13, 7,
			// 4) is created last, so it gets id 143.
			xPosY = 7;
			xPosZ = 0;
			xPosX = 0; MakeCube();
			xPosX = 26; MakeCube();
			xPosX = 28; MakeCube();
			xPosZ = 4;
			xPosX = 13; MakeCube();

			itsCubes[xCubeId - 1].GetComponent<TopCubeMotor>().Activate();
		}
		itsCubePrefab = null;

		{
			int xBlockerId;
			// Blocker slots are 0 and 1 for left, 2 and 3 for right, and 4 for above. Cube 143 is
			// skipped here and gets an empty list below.
			for (int xCubeId = 0; xCubeId < 143; xCubeId++) {
				var xPos = xCubePosition[xCubeId];
				GameCubeController[] xBlock = new GameCubeController[5];
				Array.Fill(xBlock, null);

				xPosX = xPos.x;
				xPosY = xPos.y;
				xPosZ = xPos.z;
				// Cubes in this loop have even x, so xPosX > 0 keeps xPosX - 2 in range and xPosX
				// < 28 keeps xPosX + 2 in range.
				if (0 < xPosX) {
					xBlockerId = xCubeMap[xPosX - 2, xPosY, xPosZ];
					if (0 <= xBlockerId) {
						xBlock[0] = itsCubes[xBlockerId];
					} else if (6 <= xPosY && xPosY <= 8) {
						xBlockerId = xCubeMap[xPosX - 2, xPosY - 1, xPosZ];
						if (0 <= xBlockerId) { xBlock[0] = itsCubes[xBlockerId]; }
						xBlockerId = xCubeMap[xPosX - 2, xPosY + 1, xPosZ];
						if (0 <= xBlockerId) {
							if (xBlock[0]) { xBlock[1] = itsCubes[xBlockerId]; } else { xBlock[0] = itsCubes[xBlockerId]; }
						} 
					}
				}
				if (xPosX < 28) {
					xBlockerId = xCubeMap[xPosX + 2, xPosY, xPosZ];
					if (0 <= xBlockerId) {
						xBlock[2] = itsCubes[xBlockerId];
					} else if (6 <= xPosY && xPosY <= 8) {
						xBlockerId = xCubeMap[xPosX + 2, xPosY - 1, xPosZ];
						if (0 <= xBlockerId) { xBlock[2] = itsCubes[xBlockerId]; }
						xBlockerId = xCubeMap[xPosX + 2, xPosY + 1, xPosZ];
						if (0 <= xBlockerId) {
							if (xBlock[2]) { xBlock[3] = itsCubes[xBlockerId]; } else { xBlock[2] = itsCubes[xBlockerId]; }
						}
					}
				}
				// The top cube sits at x = 13, which no layer-3 cube shares, so it is linked to
				// all four layer-3 cubes directly.
				if (xPosZ == 3) {
					xBlock[4] = itsCubes[143];
				} else {
					xBlockerId = xCubeMap[xPosX, xPosY, xPosZ + 1];
					if (0 <= xBlockerId) { xBlock[4] = itsCubes[xBlockerId]; }
				}

				itsCubes[xCubeId].SetBlocker(xBlock);
			}
		}

		{
			GameCubeController[] xBlocker = new GameCubeController[5];
			Array.Fill(xBlocker, null);
			itsCubes[143].SetBlocker(xBlocker);
		}

	}
}
