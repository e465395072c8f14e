// The engine's part: builds the two scenes in code, with the objects, components and field values
// that their scene files would hold, runs the frames, and passes commands on as a player's taps and keys.
using System;
using Assets.Scripts.Common_Scripts;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each scene build fills the references that the scene's scripts would otherwise get from the
/// editor. Command then turns one typed line into a call on those references.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Load builds the table for any name other than SceneNames.MainMenu, so this value matters
    /// only in being a different name.
    /// </summary>
    public const string BlackJack = "BlackJack";
    /// <summary>
    /// Both references are set by the builders and cleared by Load, so after a switch to the lobby
    /// Table is null, and every table command finds no button and does nothing.
    /// </summary>
    public static GamePlay Table;
    public static GameObject VideoButton;

    public static void Load(string sceneName)
    {
        // SceneManager.LoadScene has already destroyed the old scene by the time Load runs;
        // clearing here keeps a lobby build from leaving the old table's references in place.
        Table = null;
        VideoButton = null;
        if (sceneName == SceneNames.MainMenu)
            BuildMainMenu();
        else
            BuildBlackJack();
    }

    static GameObject Add(string name, GameObject parent)
    {
        var obj = new GameObject(name);
        // A null parent leaves the object at the root, where Render starts its tree and
        // Engine.Clear destroys it.
        obj.transform.parent = parent?.transform;
        return obj;
    }

    static Text AddText(string name, GameObject parent, string text = "")
    {
        var label = Add(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static void BuildBlackJack()
    {
        // GamePlay's Awake runs inside AddComponent, before any field below is assigned, so only
        // its Start, on the first Step, sees the filled references.
        Table = Add("BlackJack", null).AddComponent<GamePlay>();
        var main = Table.pnlMain = Add("pnlMain", Table.gameObject);
        Table.PnlTutorial = AddText("PnlTutorial", main, "Tutorial: pilih chip untuk bertaruh, lalu tekan Deal.").gameObject;
        Table.PnlDealer = Add("PnlDealer", main);
        Table.PnlPlayer = Add("PnlPlayer", main);
        Table.PnlCoins = Add("PnlCoins", main);
        Table.txtBalance = AddText("txtBalance", main);
        Table.txtBetInput = AddText("txtBetInput", main);
        var result = Add("PanelResult", main);
        // The result panel's Image is the background, and txtResult is its child, so hiding
        // PanelResult also hides the text under it.
        Table.backgroundResult = result.AddComponent<Image>();
        Table.txtResult = AddText("txtResult", result);
        Table.btnDeal = AddText("btnDeal", main, "Deal").gameObject;
        Table.btnHit = AddText("btnHit", main, "Hit").gameObject;
        Table.btnStand = AddText("btnStand", main, "Stand").gameObject;
        Table.btnDouble = AddText("btnDouble", main, "Double").gameObject;
        Table.btnSplit = AddText("btnSplit", main, "Split").gameObject;
        Table.btnOk = AddText("btnOk", main, "Ok").gameObject;
        Table.btnReset = AddText("btnReset", main, "Rebet").gameObject;

        // The popup is built whole, with its own Awake run, and Prefab then takes it and its child
        // out of the scene. It is never stepped or rendered, and each Instantiate copy gets
        // ImgBackground and TextCardValue remapped to the copy's own parts.
        var popup = Add("CardValue", null).AddComponent<TextValueCardPopup>();
        popup.ImgBackground = popup.gameObject.AddComponent<Image>();
        popup.TextCardValue = AddText("TextCardValue", popup.gameObject);
        Table.prefabCardText = Engine.Prefab(popup.gameObject);
    }

    static void BuildMainMenu()
    {
        // SoundFxManager's Awake sets instance during AddComponent, before its two AudioSources
        // are attached on the next lines.
        var sound = Add("SoundFxManager", null).AddComponent<SoundFxManager>();
        sound.buttonTapSound = Add("ButtonTapSound", sound.gameObject).AddComponent<AudioSource>();
        sound.instructionChageSound = Add("InstructionChangeSound", sound.gameObject).AddComponent<AudioSource>();

        VideoButton = AddText("btnWatchVideo", Add("MainMenu", null), "Tonton Video").gameObject;
        // scriptToCall is this same MyButtonScript, so methodToInvoke is looked up on the button's
        // own script.
        var video = VideoButton.AddComponent<MyButtonScript>();
        video.scriptToCall = video;
        video.methodToInvoke = "onWatchVideoRewardedClicked";

        var tourObject = Add("TutorialMenuLobby", null);
        // With a Collider on the object, Tap goes through only while that collider's enabled flag
        // is true.
        tourObject.AddComponent<Collider>();
        var tour = tourObject.AddComponent<TutorialScriptMenuLobby>();
        // Tap sends OnMouseUp to every behaviour here, so both the tutorial script and this button
        // script get it.
        var tap = tourObject.AddComponent<MyButtonScript>();
        tap.scriptToCall = tour;
        tap.methodToInvoke = "ClickEvent";
        tour.infoText = Add("infoText", tourObject).AddComponent<TextMesh>();
        tour.LanjutBtn = Add("LanjutBtn", tourObject).AddComponent<TextMesh>();
        tour.LanjutBtn.text = "Lanjut";
        tour.btnLanjut = Add("btnLanjut", tourObject);
        tour.btnSelesai = Add("btnSelesai", tourObject);
        tour.stripGo = Add("stripGo", tourObject);
        // The array holds the same eight objects as the line fields, in this order, because each
        // field is assigned inside the initializer.
        tour.arrows = new[]
        {
            tour.lineBack = Add("lineBack", tourObject),
            tour.lineBalance = Add("lineBalance", tourObject),
            tour.lineTiket = Add("lineTiket", tourObject),
            tour.lineLeaderboard = Add("lineLeaderboard", tourObject),
            tour.lineVideo = Add("lineVideo", tourObject),
            tour.lineRate = Add("lineRate", tourObject),
            tour.lineStore = Add("lineStore", tourObject),
            tour.lineSetting = Add("lineSetting", tourObject),
        };
        // There are ten texts against eight arrows, and each text carries a '|' between its two
        // parts.
        tour.instructionText = new[]
        {
            "Selamat datang!|Ketuk layar untuk lanjut.",
            "Tombol ini untuk|kembali.",
            "Ini saldo|coin anda.",
            "Ini jumlah|tiket anda.",
            "Lihat peringkat|di Leaderboard.",
            "Tonton video|untuk coin gratis.",
            "Beri nilai|permainan ini.",
            "Beli coin|di Toko.",
            "Atur permainan|di Pengaturan.",
            "Selesai!|Selamat bermain.",
        };
    }

    /// <summary>Frames of 0.05 s for that much game time.</summary>
    public static void Run(float seconds)
    {
        // The frame count rounds up: Run(3) gives 60 frames, Run(0.05f) gives 1, and Run(0.07f),
        // at 1.4, gives 2.
        for (var frame = 0; frame < seconds / 0.05f; frame++)
            Engine.Step(0.05f);
    }

    /// <summary>One command of the player: a table button, a chip, the Escape key or a tap in the lobby.</summary>
    public static void Command(string line)
    {
        // Repeated spaces give no empty words, and an empty line becomes "", which falls to the
        // help text.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length == 0 ? "" : words[0])
        {
            case "bet":
                // A missing or non-numeric amount is skipped with no message, and so is a bet with
                // no table.
                if (Table && words.Length > 1 && int.TryParse(words[1], out var coins))
                    Table.OnBetClick(coins);
                break;
            // Table?. gives a null button when there is no table, so Click refuses it and the
            // lambda's Table is never touched.
            case "deal": Click(Table?.btnDeal, () => Table.OnDealClick()); break;
            case "hit": Click(Table?.btnHit, () => Table.OnHitClick()); break;
            case "stand": Click(Table?.btnStand, () => Table.OnStandClick()); break;
            case "double": Click(Table?.btnDouble, () => Table.OnDoubleDownClick()); break;
            case "split": Click(Table?.btnSplit, () => Table.onSplitClick()); break;
            case "rebet": Click(Table?.btnReset, () => Table.onresetCLick()); break;
            case "ok": Click(Table?.btnOk, () => Table.onOkCLick()); break;
            case "esc":
                // The press is seen by GetKeyDown only in this one Step, because Step clears
                // keysDown at its end. The release lands after that clear, so GetKeyUp sees it in
                // the next frame, the first of Program's Run(3).
                Engine.Press(KeyCode.Escape);
                Engine.Step(0.05f);
                Engine.Release(KeyCode.Escape);
                break;
            // A null instance gives a null object, which Tap refuses.
            case "tap": Tap(TutorialScriptMenuLobby.instance?.gameObject); break;
            case "video": Tap(VideoButton); break;
            default: Console.WriteLine("(commands: bet N, deal, hit, stand, double, split, rebet, ok, esc, tap, video)"); break;
        }
    }

    /// <summary>A UI button takes a click only while it is shown.</summary>
    static void Click(GameObject button, Action onClick)
    {
        // activeInHierarchy also refuses a button whose own flag is on but whose parent is hidden.
        if (button && button.activeInHierarchy)
            onClick();
    }

    /// <summary>A tap on a world object reaches its OnMouseUp while it is shown and its collider, if any, is on.</summary>
    static void Tap(GameObject obj)
    {
        // With no collider the comparison is null != false, which is true, so the tap passes. Only
        // a collider that is present and disabled stops it.
        if (obj && obj.activeInHierarchy && obj.GetComponent<Collider>()?.enabled != false)
            obj.SendMessage("OnMouseUp");
    }
}
