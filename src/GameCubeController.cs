/*
 * Runs one cube through a phase machine, and its comparisons depend on the enum's declared order.
 * Materials and the id-reporting click callback are static, so SetupClass must run before any
 * Setup or click. Awake wires the probe, Setup fixes the id and height, and SetBlocker moves the
 * cube from INIT to ABSENT. After that, SetPresent, TestBlocker, TestType, SelectCube, FreeCube
 * and LockCube change the phase and switch the probe, which decides whether clicks get through.
 */
using System;
using UnityEngine;

public class GameCubeController : MonoBehaviour
{
    int itsId;
    int itsHeight;

    GameCubeController[] itsBlocker;

    GameObject itsBody;
    CubeClickProbe itsClickProbe;

    MeshRenderer itsCubeRenderer;
    MeshRenderer itsFaceRenderer;

    int itsType = -1;

    enum enumCubePhase
    {
        INIT,
        ABSENT,
        PRESENT,
        FREE,
        OUT,
        IN,
        SELECT
    }

    enumCubePhase itsPhase;

    Action itsMoveOutSignal;

    void Awake()
    {
        var aTrans = transform.Find("CubeBody");

        itsBody = aTrans.gameObject;

        itsCubeRenderer = aTrans.Find("Cube").GetComponent<MeshRenderer>();
        itsFaceRenderer = aTrans.Find("Face").GetComponent<MeshRenderer>();

        itsClickProbe = aTrans.GetComponent<CubeClickProbe>();
        itsClickProbe.Setup(MouseClicked);
    }

    /// <summary>
    /// Any button value divisible by ten, 0 included, reports the id through the shared callback. A
    /// value of 1 calls the optional move-out delegate, and other values are ignored.
    /// </summary>
    void MouseClicked(int theButton)
    {
        if (theButton % 10 == 0)
        {
            itsClickSignal(itsId);
        }
        else if (theButton == 1)
        {
            if (itsMoveOutSignal != null)
            {
                itsMoveOutSignal();
            }
        }
    }

    public void SelectCube()
    {
        switch (itsPhase)
        {
            case enumCubePhase.FREE:
                itsPhase = enumCubePhase.SELECT;
                // The selected look is the material five slots past the height's base material;
                // for example, height 2 uses index 7.
                itsCubeRenderer.material = itsCubeMaterial[itsHeight + 5];
                break;
            case enumCubePhase.IN:
                itsPhase = enumCubePhase.SELECT;
                itsCubeRenderer.material = itsCubeMaterial[itsHeight + 5];
                itsClickProbe.SetActive(false);
                break;
            case enumCubePhase.SELECT:
                itsClickProbe.SetActive(false);
                break;
        }
    }

    public void FreeCube()
    {
        // Acts on OUT, IN and SELECT; FREE and lower phases are left alone.
        if (enumCubePhase.FREE < itsPhase)
        {
            itsPhase = enumCubePhase.FREE;
            itsCubeRenderer.material = itsCubeMaterial[itsHeight];
            itsClickProbe.SetActive(true);
        }
    }

    public void LockCube()
    {
        // Keeps OUT or IN and turns FREE into OUT, so a later FreeCube call sees OUT or IN.
        if (enumCubePhase.FREE <= itsPhase && itsPhase != enumCubePhase.SELECT)
        {
            if (itsPhase == enumCubePhase.FREE)
            {
                itsPhase = enumCubePhase.OUT;
            }
            itsCubeRenderer.material = itsCubeMaterial[itsHeight];
            itsClickProbe.SetActive(false);
        }
    }

    public void TestType(int theType)
    {
        // Only FREE, OUT and IN are retested. A matching type makes the cube IN and clickable, and
        // any other type makes it OUT and unclickable.
        if (enumCubePhase.FREE <= itsPhase && itsPhase != enumCubePhase.SELECT)
        {
            if (theType == itsType)
            {
                itsPhase = enumCubePhase.IN;
                itsClickProbe.SetActive(true);
            }
            else
            {
                itsPhase = enumCubePhase.OUT;
                itsClickProbe.SetActive(false);
            }
        }
    }

    public void TestBlocker()
    {
        // Runs for PRESENT and every later phase, SELECT included, so a selected cube can drop
        // back to FREE here.
        if (enumCubePhase.PRESENT <= itsPhase)
        {
            bool aFlag = false;

            bool TestBlockerPresent(int theIndex)
            {
                // Unity's bool test on a component treats null and destroyed entries as absent.
                // Slot 4 is always read first, so the array needs at least five slots.
                return itsBlocker[theIndex] && itsBlocker[theIndex].RefPresent();
            }

            // Slot 4 blocks on its own. Otherwise the cube is blocked only when one of slots 0 and
            // 1 and one of slots 2 and 3 are present; for example, 1 and 3 block, but 0 and 1
            // alone do not.
            if (TestBlockerPresent(4))
            {
                aFlag = true;
            }
            else if (TestBlockerPresent(0) || TestBlockerPresent(1))
            {
                if (TestBlockerPresent(2) || TestBlockerPresent(3))
                {
                    aFlag = true;
                }
            }

            if (aFlag)
            {
                itsPhase = enumCubePhase.PRESENT;
                itsClickProbe.SetActive(false);
            }
            else
            {
                itsPhase = enumCubePhase.FREE;
                itsClickProbe.SetActive(true);
            }
        }
    }

    public void SetPresent(bool theValue)
    {
        if (theValue)
        {
            // Clickability is left unchanged here; TestBlocker is what moves a PRESENT cube on to
            // FREE.
            itsPhase = enumCubePhase.PRESENT;
            itsBody.SetActive(true);
        }
        else
        {
            itsPhase = enumCubePhase.ABSENT;
            itsBody.SetActive(false);
            itsCubeRenderer.material = itsCubeMaterial[itsHeight];
            itsClickProbe.SetActive(false);
        }
    }

    public bool RefPresent()
    {
        // True for PRESENT and every later phase; INIT and ABSENT count as empty.
        return enumCubePhase.ABSENT < itsPhase;
    }

    public void SetType(int theType)
    {
        itsType = theType;
        // Any negative type, such as the initial -1, hides the face instead of indexing the face
        // materials.
        if (0 <= itsType)
        {
            itsFaceRenderer.material = itsFaceMaterial[itsType];
            itsFaceRenderer.enabled = true;
        }
        else
        {
            itsFaceRenderer.enabled = false;
        }
    }

    public int RefType()
    {
        return itsType;
    }

    public bool RefFree()
    {
        return itsPhase == enumCubePhase.FREE;
    }

    public int GetFreeType()
    {
        // This -1 is the same value as an unset type, so a non-free cube and a free cube without a
        // type look alike to callers.
        if (itsPhase != enumCubePhase.FREE) return -1;
        return itsType;
    }

    public void SetMoveOutDelegate(Action theMoveOutSignal)
    {
        itsMoveOutSignal = theMoveOutSignal;
    }

    public void Setup(int theId, int theHeight)
    {
        itsId = theId;
        itsHeight = theHeight;
        itsCubeRenderer.material = itsCubeMaterial[itsHeight];
    }

    public void SetBlocker(GameCubeController[] theBlocker)
    {
        itsBlocker = theBlocker;
        itsPhase = enumCubePhase.ABSENT;
    }

    static Material[] itsCubeMaterial;
    static Material[] itsFaceMaterial;
    static Action<int> itsClickSignal;

    public static void SetupClass
    (
        Action<int> theClickSignal,
        Material[] theCubeMaterial, Material[] theFaceMaterial
    )
    {
        itsClickSignal = theClickSignal;
        itsCubeMaterial = theCubeMaterial;
        itsFaceMaterial = theFaceMaterial;
    }
}
