/*
 * Exposes press events of the attached ZALTANOButtonGraphics to plain callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ZALTANO;

public class RhombButton : ZALTANOButton
{

    public void AddListener(Action listener) {
        GetComponent<ZALTANOButtonGraphics>().onPress += listener;
    }
}
