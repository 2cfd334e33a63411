/*
 * Pairs a UI graphic with its show or hide state and its show and hide speeds.
 */
using System;
using UnityEngine.UI;

[Serializable]
public class TextParams_t
{
    public Graphic UI;
    public GuiManager.UIState_t State;
    public float ShowSpeed = 1f;
    public float HideSpeed = 1f;
}
