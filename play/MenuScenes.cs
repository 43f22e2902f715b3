// The menu scenes: each builder creates just the objects, widgets and values that the scene's
// scripts look up or bind, with every button wired to the handler its script offers.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// These names are what SceneManager.LoadScene looks up. The three ranking scenes share one
    /// builder and differ only in the RankingBase subtype each one adds.
    /// </summary>
    public static void RegisterAll()
    {
        Engine.RegisterScene("Title_Scene", Title);
        Engine.RegisterScene("Option", Option);
        Engine.RegisterScene("GameOver", GameOverScene);
        Engine.RegisterScene("GameClear", GameClearScene);
        Engine.RegisterScene("RankingEasy", () => Ranking<Ranking_Easy>());
        Engine.RegisterScene("RankingNormal", () => Ranking<Ranking_Normal>());
        Engine.RegisterScene("RankingHard", () => Ranking<Ranking_Hard>());
        Engine.RegisterScene("VSModeMenu", VSModeMenu);
        Engine.RegisterScene("EndRoll", EndRoll);
        RegisterStages();
        Engine.RegisterScene("VSmodeTest", VSmodeTest);
    }

    static void Title()
    {
        // Each builder creates the managers first. Managers() without true leaves out the versus
        // data manager.
        Managers();
        var canvas = Canvas().transform;
        var title = Obj("TitleManager").AddComponent<TitleManager>();
        // Every button is created with its handler bound to this TitleManager instance and is also
        // stored in the manager's field of the given name. The Ranking button opens the easy
        // ranking through Change_Easy.
        Engine.Set(title, "StartButton", Button("Start", canvas, title.Scene_Game));
        Engine.Set(title, "Ranking", Button("Ranking", canvas, title.Change_Easy));
        Engine.Set(title, "Option", Button("Option", canvas, title.Scene_Option));
        Engine.Set(title, "B_Exit", Button("Exit", canvas, title.Exit));
        Engine.Set(title, "Vs", Button("Vs", canvas, title.Scene_Vs));
        Engine.Set(title, "titleImage", UI("TitleImage", canvas).AddComponent<Image>());
        Obj("TitleBGM").AddComponent<titleBGMStarter>();
    }

    static void Option()
    {
        Managers();
        var canvas = Canvas().transform;
        var option = Obj("OptionManager").AddComponent<OptionManager>();
        var dropdown = UI("Difficulty", canvas).AddComponent<Dropdown>();
        // The listener is attached here, so a "choose Difficulty n" command calls NewDifChange
        // with the new index.
        dropdown.onValueChanged.AddListener(option.NewDifChange);
        Engine.Set(option, "difficulityDD", dropdown);
        // The Window and FullScreen buttons both call Screen_Change; only the field each is stored
        // in differs.
        Engine.Set(option, "window", Button("Window", canvas, option.Screen_Change));
        Engine.Set(option, "full", Button("FullScreen", canvas, option.Screen_Change));
        Engine.Set(option, "s_game", Button("Game", canvas, option.Scene_Game));
        Engine.Set(option, "r_title", Button("Title", canvas, option.Scene_Title));
        // The three difficulty buttons sit under a panel that carries an Image and OptionManager2.
        // They are wired to handlers but stored in no field.
        var panel = UI("DifficultyButtons", canvas);
        panel.AddComponent<Image>();
        panel.AddComponent<OptionManager2>();
        Button("EASY", panel.transform, option.Change_Easy);
        Button("NORMAL", panel.transform, option.Change_Normal);
        Button("HARD", panel.transform, option.Change_Hard);
        // OptionManager3 gets both sliders through its fields; each slider has the default maximum
        // of 1.
        Add<OptionManager3>(Obj("VolumeSliders"), ("bgmSlider", Slider("BGM", canvas)), ("seSlider", Slider("SE", canvas)));
    }

    static void GameOverScene()
    {
        Managers();
        // Only the GameOver and GameClear builders add an EventSystem.
        Obj("EventSystem").AddComponent<EventSystem>();
        var panel = UI("Panel", Canvas().transform);
        panel.AddComponent<Image>();
        panel.AddComponent<OptionManager2>();
        var gameOver = Obj("GameOver").AddComponent<GameOver>();
        Button("Register", panel.transform, gameOver.SaveText);
        // inputField is assigned directly, while the other fields go through Engine.Set.
        gameOver.inputField = UI("InputField", panel.transform).AddComponent<InputField>();
        Engine.Set(gameOver, "t_rankin", Text("rankin", panel.transform));
        Engine.Set(gameOver, "B_continue", Button("Continue", panel.transform, gameOver.Continue));
        Button("Title", panel.transform, gameOver.G_Title);
        // customGUI gets a fresh GUIStyle with default settings.
        Engine.Set(gameOver, "customGUI", new GUIStyle());
    }

    static void GameClearScene()
    {
        Managers();
        Obj("EventSystem").AddComponent<EventSystem>();
        var canvas = Canvas().transform;
        var gameClear = Obj("GameClear").AddComponent<GameClear>();
        gameClear.inputField = UI("InputField", canvas).AddComponent<InputField>();
        Engine.Set(gameClear, "t_rankin", Text("rankin", canvas));
        Button("Register", canvas, gameClear.SaveText);
    }

    static void Ranking<T>() where T : RankingBase
    {
        Managers();
        var canvas = Canvas().transform;
        // The ranking script of type T is added together with the Text it writes the ranking into.
        Add<T>(Obj("Ranking"), ("rankingText", Text("RankingText", canvas)));
        var buttons = Obj("RankingButton").AddComponent<RankingButton>();
        Button("Easy", canvas, buttons.Change_Easy);
        Button("Normal", canvas, buttons.Change_Normal);
        Button("Hard", canvas, buttons.Change_Hard);
        Button("Title", canvas, buttons.Return_Title);
    }

    static void VSModeMenu()
    {
        // Passing true adds VSmodeDataManager as well.
        Managers(true);
        var canvas = Canvas().transform;
        var menu = Obj("VSModeOptionManager").AddComponent<VSModeOptionManager>();
        // The time-limit slider runs from 1 to 10.
        var time = Slider("Time", canvas, 10);
        time.minValue = 1;
        Engine.Set(menu, "time", time);
        Engine.Set(menu, "timeLimitText", Text("TimeLimit", canvas));
        Engine.Set(menu, "panicBombToggle", UI("PanicBomb", canvas).AddComponent<Toggle>());
        Button("Start", canvas, menu.StartBattle);
        Button("Return", canvas, menu.ReturnTitle);
    }

    static void EndRoll()
    {
        Managers();
        var canvas = Canvas();
        // The container sits 540 below the centre of the canvas, which is at world (960, 540), so
        // it lands at world (960, 0), the canvas's bottom edge.
        var texts = UI("Texts", canvas.transform, 0, -540);
        texts.AddComponent<TextScroll>();
        string[] credits = { "Staff", "Program", "Thank you for playing" };
        for (int i = 0; i < credits.Length; i++)
            Text(credits[i], texts.transform, credits[i]).transform.localPosition = new Vector3(0, -100 - 100 * i, 0);
        Add<EndRollManager>(Obj("EndRollManager"), ("Texts", texts));
        // The fade Image and FadeOut are on one object, under the canvas.
        UI("Fade", canvas.transform).AddComponent<Image>().gameObject.AddComponent<FadeOut>();
        Obj("ThankyouForPlaying").AddComponent<ThankyouForPlaying>();
    }
}
