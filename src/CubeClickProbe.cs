/*
 * Gates clicks from a sibling MouseClickReceiver behind an on/off flag and forwards them to a
 * single callback.
 */
using System;
using UnityEngine;

public class CubeClickProbe : MonoBehaviour
{
    MouseClickReceiver itsReceiver;

    bool itsActiveFlag;

    Action<int> itsClickSignal;

    public void SetActive(bool theValue)
    {
        itsActiveFlag = theValue;
        itsReceiver.SetTargetType(itsActiveFlag ? 1 : 2);
    }

    void MouseClicked(int theButton)
    {
        if (itsActiveFlag)
        {
            itsClickSignal(theButton);
        }
    }

    /// <summary>
    /// Must run before SetActive, because SetActive uses the receiver fetched here.
    /// </summary>
    public void Setup(Action<int> theClickSignal)
    {
        itsClickSignal = theClickSignal;

        itsReceiver = GetComponent<MouseClickReceiver>();
        itsReceiver.SetDelegate(MouseClicked, null, null, null);
    }
}
