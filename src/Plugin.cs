/*
 * Registers the trainer with BepInEx and, on load, binds every setting to the plugin's config
 * file, adds the TrainerBehaviour component, applies three Harmony patch classes and then saves
 * the file. Each bound entry lives in a static ConfigEntry field, so other classes read and change
 * settings directly through Plugin. Presets uses the section string given to each Bind to decide
 * which settings a preset holds. Automatic saving is off while binding and switched on at the end,
 * so loading writes the file once and every later change is written as it happens.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using BepInEx.Unity.IL2CPP;
using HarmonyLib;
using UnityEngine;

namespace BigWalkTrainer;

/// <summary>
/// "Big Walk" trainer (Unity IL2CPP).
///   Insert - menu      F2 - free cam
///   F3 - spawn        (spawn the last picked item)
///   F4 - move to cam  (move your character to the free cam)
///   F5 - fly           F6 - hide HUD (for screenshots)
///   F8 - auto-walk    (keep walking forward until you press it again)
///   F9 - minimap
///   F10 - back        (undo the last teleport / go back to last safe ground)
///   F11 - big map
///   LeftAlt - hold to zoom
/// </summary>
[BepInPlugin(Guid, "Big Walk Trainer", Version)]
public class Plugin : BasePlugin
{
    /// <summary>
    /// This is both the BepInEx plugin ID and the Harmony ID. BepInEx names the plugin's config
    /// file after it, so changing it starts a fresh settings file and leaves the saved values
    /// behind.
    /// </summary>
    public const string Guid = "bigwalk.trainer";
    public const string Version = "1.2.0";
    public const string SupportUrl = "https://ko-fi.com/calteza";

    internal static ManualLogSource L;

    /// <summary>
    /// Each field is filled by its Bind call in Load. Bind returns the value already in the config
    /// file when there is one, and uses the default given there only when the entry is new.
    /// </summary>
    internal static ConfigEntry<KeyCode> MenuKey, FreeCamKey, SpawnLastKey, TeleportToCamKey;
    internal static ConfigEntry<bool> AllowClientSpawns;
    internal static ConfigEntry<int> MaxSpawned;
    internal static ConfigEntry<bool> HostHasTrainer;
    internal static ConfigEntry<KeyCode> FlyKey, HideHudKey;
    internal static ConfigEntry<bool> EspEnabled, CollectibleEsp;
    internal static ConfigEntry<float> EspMaxDistance;
    internal static ConfigEntry<float> SpeedMult, JumpMult;
    internal static ConfigEntry<bool> NoFall;
    internal static ConfigEntry<float> ThrowMult;
    internal static ConfigEntry<int> AirJumps;
    internal static ConfigEntry<KeyCode> AutoWalkKey;
    internal static ConfigEntry<float> GravityScale;
    internal static ConfigEntry<KeyCode> BackKey;
    internal static ConfigEntry<KeyCode> ZoomKey;
    internal static ConfigEntry<float> ZoomFactor;
    internal static ConfigEntry<bool> FullBright;
    internal static ConfigEntry<bool> NoFog;
    internal static ConfigEntry<string> ItemMarkers;
    internal static ConfigEntry<bool> GourdCompass;
    internal static ConfigEntry<KeyCode> DeleteKey;
    internal static ConfigEntry<KeyCode> MinimapKey;
    internal static ConfigEntry<bool> MinimapEnabled;
    internal static ConfigEntry<float> MinimapRange;
    internal static ConfigEntry<string> Favorites;
    internal static ConfigEntry<KeyCode> ClickTeleportKey;
    internal static ConfigEntry<KeyCode> BigMapKey;
    internal static ConfigEntry<KeyCode> AnchorKey;
    internal static ConfigEntry<KeyCode> NextGourdKey;
    internal static ConfigEntry<bool> Crosshair;
    internal static ConfigEntry<bool> Inspector;
    internal static ConfigEntry<bool> TrailInWorld;
    internal static ConfigEntry<bool> TrailOnMap;
    internal static ConfigEntry<bool> ActiveList;
    internal static ConfigEntry<bool> Toasts;
    internal static ConfigEntry<bool> RadioAnywhere;
    internal static ConfigEntry<bool> ListenWhileWatching;

    internal static ConfigFile Cfg;
    public override void Load()
    {
        // These are stored before anything else so static code elsewhere can use the logger and
        // the config file as Plugin.L and Plugin.Cfg. Presets, for example, reads its entries from
        // Plugin.Cfg and logs failed saves through Plugin.L.
        L = Log;
        Cfg = Config;
        // Dozens of keys get bound below; writing the file after each one would be silly.
        Config.SaveOnConfigSet = false;

        // Keys -------------------------------------------------------------
        MenuKey         = Config.Bind("Keys", "Menu",           KeyCode.Insert, "Open/close the trainer menu. (F1 is BepInEx ConfigurationManager's default.)");
        FreeCamKey      = Config.Bind("Keys", "FreeCam",        KeyCode.F2, "Toggle free cam.");
        SpawnLastKey    = Config.Bind("Keys", "SpawnLast",      KeyCode.F3, "Spawn the last picked item where you're looking.");
        TeleportToCamKey= Config.Bind("Keys", "TeleportToFreeCam", KeyCode.F4, "While in free cam: move your character to the camera and exit free cam.");
        FlyKey          = Config.Bind("Keys", "Fly",            KeyCode.F5, "Fly: free cam that carries your character, through walls.");
        HideHudKey      = Config.Bind("Keys", "HideHud",        KeyCode.F6, "Hide the game's HUD and the trainer's labels (for screenshots).");

        // ESP --------------------------------------------------------------
        EspEnabled      = Config.Bind("ESP", "Enabled", false, "Show other players' names, distance and a box.");
        CollectibleEsp  = Config.Bind("ESP", "Collectibles", false, "Mark uncollected gourds and big keys on screen.");
        EspMaxDistance  = Config.Bind("ESP", "MaxDistance", 1000f, "Hide ESP for anything farther than this (metres).");

        // The section string does more than group settings. Presets saves and restores only
        // entries in the Player, Vision, ESP, Minimap and Hearing sections, so moving an entry
        // into or out of those sections changes what a preset holds.
        SpeedMult      = Config.Bind("Player", "SpeedMultiplier", 1f, "Walk/sprint/swim speed multiplier (1 = normal).");
        // Presets store each value under its section and key joined with a dot. Renaming either
        // one here makes older presets silently skip that setting when they are applied.
        JumpMult       = Config.Bind("Player", "JumpMultiplier", 1f, "Jump force multiplier (1 = normal).");
        NoFall         = Config.Bind("Player", "NoFall", false, "Long falls don't knock you down.");
        ThrowMult      = Config.Bind("Player", "ThrowMultiplier", 1f, "Throw power multiplier (1 = normal).");
        AirJumps         = Config.Bind("Player", "AirJumps", 0, "Extra jumps in mid-air (0 = off, 10 = unlimited).");
        // This is bound under Keys even though it sits among the Player settings, so presets leave
        // it alone like every other key binding.
        AutoWalkKey      = Config.Bind("Keys", "AutoWalk", KeyCode.F8, "Keep walking forward until pressed again (S also stops).");
        GravityScale     = Config.Bind("Player", "GravityScale", 1f, "Your gravity while in the air (1 = normal, 0.2 = very floaty).");
        BackKey          = Config.Bind("Keys", "GetBack", KeyCode.F10, "Undo your last teleport, or go back to the last safe ground.");
        ZoomKey          = Config.Bind("Keys", "Zoom", KeyCode.LeftAlt, "Hold to zoom in.");
        ZoomFactor       = Config.Bind("Vision", "ZoomFactor", 4f, "How much the zoom key magnifies.");
        FullBright       = Config.Bind("Vision", "FullBright", false, "See clearly in the dark (your screen only).");
        NoFog            = Config.Bind("Vision", "NoFog", false, "Remove fog (your screen only).");
        // This comma-separated list is in the Vision section, so presets carry it. After applying
        // a preset or the defaults, Presets calls Extras.ReloadMarkers so the new list is picked
        // up.
        ItemMarkers      = Config.Bind("Vision", "ItemMarkers", "", "Item types marked on screen and on the minimap (comma separated).");
        GourdCompass     = Config.Bind("Vision", "GourdCompass", false, "Arrow at the top of the screen pointing to the nearest uncollected gourd or key.");
        DeleteKey        = Config.Bind("Keys", "DeleteSpawned", KeyCode.Delete, "Delete the trainer-spawned item you're looking at.");
        MinimapKey       = Config.Bind("Keys", "Minimap", KeyCode.F9, "Show/hide the minimap. (F7 is UnityExplorer's default.)");
        MinimapEnabled   = Config.Bind("Minimap", "Enabled", false, "Corner map with players and uncollected gourds and keys.");
        MinimapRange     = Config.Bind("Minimap", "Range", 150f, "How many metres from you the minimap reaches.");
        // The Spawn section is outside the preset sections, so applying a preset or resetting to
        // defaults keeps the favourites as they are.
        Favorites        = Config.Bind("Spawn", "Favorites", "", "Favourite spawn items, shown at the top (comma separated).");
        ClickTeleportKey = Config.Bind("Keys", "TeleportToAim", KeyCode.Mouse2, "Teleport to the spot you're looking at (Mouse2 = middle mouse button).");
        BigMapKey        = Config.Bind("Keys", "BigMap", KeyCode.F11, "Open/close the full-screen map.");
        // KeyCode.None leaves these two actions without a key until the user assigns one in the
        // config file or menu.
        AnchorKey        = Config.Bind("Keys", "Anchor", KeyCode.None, "Freeze yourself in place / let go.");
        NextGourdKey     = Config.Bind("Keys", "NextGourd", KeyCode.None, "Teleport to the next gourd on the planned route.");
        Crosshair        = Config.Bind("Vision", "Crosshair", false, "Small dot in the middle of the screen.");
        Inspector        = Config.Bind("Vision", "Inspector", false, "Show the name and distance of what you're looking at.");
        TrailInWorld     = Config.Bind("Vision", "TrailInWorld", false, "Show the path you've walked as dots in the world.");
        TrailOnMap       = Config.Bind("Vision", "TrailOnMap", true, "Show the path you've walked on the minimap and big map.");
        ActiveList       = Config.Bind("Vision", "ActiveList", true, "List what's switched on in the top-left corner while the menu is closed.");
        Toasts           = Config.Bind("Vision", "Toasts", true, "Show trainer messages (teleported, anchored...) at the bottom of the screen while the menu is closed.");
        // Both hearing switches are in the Hearing section, so presets save them. Radio and Voices
        // read their values each time they update.
        RadioAnywhere     = Config.Bind("Hearing", "WalkieTalkieAnywhere", false, "Hear walkie-talkie messages even when you aren't holding or near one (needs a walkie-talkie somewhere in the world).");
        ListenWhileWatching = Config.Bind("Hearing", "ListenWhileWatching", true, "While spectating someone, hear their voice as if you stood next to them.");

        // Host -------------------------------------------------------------
        AllowClientSpawns = Config.Bind("Host", "AllowClientSpawns", true,
            "When you host, let other players who have the trainer spawn items.");
        MaxSpawned = Config.Bind("Host", "MaxSpawned", 200, "When you host, the most trainer-spawned items allowed at once.");
        // This is in the Client section, so like the Host settings above it is never touched by
        // presets.
        HostHasTrainer = Config.Bind("Client", "HostHasTrainer", false,
            "Force spawn requests on even if the trainer couldn't detect it on the host. " +
            "A host without the trainer shows those requests as chat text.");

        // The component is added only after every Bind, so all static ConfigEntry fields are
        // already set by the time it exists.
        AddComponent<TrainerBehaviour>();

        // Only the classes passed to PatchAll below are patched. A new patch class needs its own
        // PatchAll line, or its patches never apply.
        var harmony = new Harmony(Guid);
        harmony.PatchAll(typeof(ChatPatch));
        harmony.PatchAll(typeof(HostDetect.EchoPatch));
        harmony.PatchAll(typeof(Extras.MoverPatch));

        // This single write stores every bound entry, including any setting new to an existing
        // file along with its default value.
        Config.Save();
        // From here on, a value changed in the menu or by a preset is written straight away.
        Config.SaveOnConfigSet = true;
        // MenuKey.Value is whatever the config file holds, so the message names the key the user
        // actually set.
        L.LogInfo($"Big Walk Trainer loaded. {MenuKey.Value} opens the menu.");
    }
}
