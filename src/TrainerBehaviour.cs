/*
 * Reads the bound keys each frame, runs the action of every key pressed this frame, then steps
 * each module in a fixed order, and in OnGUI draws the HUD and maps unless photo mode hides them,
 * with the menu on top when it is open.
 */
using System;
using BepInEx.Configuration;
using UnityEngine;

namespace BigWalkTrainer;

/// <summary>
/// The per-frame work: every key of the "Keys" section runs its action, then each module's step;
/// OnGUI draws the HUD, the maps and the menu.
/// </summary>
internal class TrainerBehaviour : MonoBehaviour
{
    public TrainerBehaviour(IntPtr ptr) : base(ptr) { }

    // A key left at None stays unbound.
    private static bool Down(ConfigEntry<KeyCode> key) => key.Value != KeyCode.None && Input.GetKeyDown(key.Value);

    private void Start() => Extras.ReloadMarkers();

    private void Update()
    {
        if (Down(Plugin.MenuKey)) Menu.Open = !Menu.Open;
        if (Down(Plugin.FreeCamKey)) FreeCam.Toggle();
        if (Down(Plugin.SpawnLastKey)) Spawner.SpawnLast();
        if (Down(Plugin.TeleportToCamKey)) FreeCam.MoveCharacterToCam();
        if (Down(Plugin.FlyKey)) FreeCam.ToggleFly();
        if (Down(Plugin.HideHudKey)) PhotoMode.SetHudHidden(!PhotoMode.HudHidden);
        if (Down(Plugin.AutoWalkKey)) Extras.ToggleAutoWalk();
        if (Down(Plugin.BackKey)) Extras.Back();
        if (Down(Plugin.DeleteKey)) Spawner.DeleteAimed();
        if (Down(Plugin.MinimapKey)) Plugin.MinimapEnabled.Value = !Plugin.MinimapEnabled.Value;
        if (Down(Plugin.ClickTeleportKey)) Extras.TeleportToAim();
        if (Down(Plugin.BigMapKey)) Maps.BigOpen = !Maps.BigOpen;
        if (Down(Plugin.AnchorKey)) Extras.ToggleAnchor();
        if (Down(Plugin.NextGourdKey)) Extras.NextGourd();
        // Zoom is fed every frame and gets true only while the key is held (GetKey, not
        // GetKeyDown), so releasing the key, or leaving it at None, passes false.
        Extras.Zoom(Plugin.ZoomKey.Value != KeyCode.None && Input.GetKey(Plugin.ZoomKey.Value));

        WorldScanner.Update();
        Stats.Update();
        PhotoMode.Apply();
        Extras.Update();
        FreeCam.Update();
        HostDetect.Update();
        Radio.Update();
        Voices.Update();
    }

    private void OnGUI()
    {
        Theme.Ensure();
        if (!PhotoMode.HudHidden)
        {
            Hud.Draw();
            Maps.Draw();
        }
        // The menu is drawn last, after the HUD and maps, and still shows while photo mode hides
        // them.
        if (Menu.Open) Menu.Draw();
    }
}
