// The versus battle: two players, the bombing area with its bomb prefab, and the HUD.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    static void VSmodeTest()
    {
        Managers(true);
        Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();
        UI("DamageCanvas").tag = "DamageCanvas";
        // The arena is 30 by 18 around the origin.
        Walls(-15, 15, -9, 9);
        // Player1 starts at (-4, -3) and Player2 at (0, 0). playerNum is set after the default
        // Player fields.
        var player1 = PlayerObject<Player_VS>("Player1", -4, -3, ("playerNum", 1));
        var player2 = PlayerObject<Player_VS>("Player2", 0, 0, ("playerNum", 2));
        // The 26 by 14 trigger reaches x ±13 and y ±7, which leaves 2 on each side inside the
        // walls at ±15 and ±9.
        var area = Body("BombingArea", 0, 0, null, null, 26, 14, trigger: true, rigid: false);
        // Versus bombs start from a height of 10.
        var bomb = BombPrefab<VSmodeBomb>("VSmodeBomb", 10f);

        var hud = Canvas("HUD").transform;
        // The GUI object exists before the stage manager so that it can be passed as guiMgr. Its
        // VSmodeGUIManager is added afterwards, so it can refer to the stage.
        var gui = Obj("VSmodeGUIManager");
        var stage = Add<VSmodeStageManager>(Obj("VSmodeStageManager"), ("guiMgr", gui), ("bombingAreaObject", area), ("bombPrefab", bomb));
        // StartText shows "Ready" from the start.
        Add<VSmodeGUIManager>(gui, ("player1HP", Slider("Player1HP", hud)), ("player1HPtxt", Text("Player1HPText", hud)),
            ("player1Ene", Slider("Player1Energy", hud)), ("player1Enetxt", Text("Player1EnergyText", hud)),
            ("player2HP", Slider("Player2HP", hud)), ("player2HPtxt", Text("Player2HPText", hud)),
            ("player2Ene", Slider("Player2Energy", hud)), ("player2Enetxt", Text("Player2EnergyText", hud)),
            ("timeLeft", Text("TimeLeft", hud)), ("pauseTxt", Text("Pause", hud)), ("winner", Text("Winner", hud)),
            ("player1", player1), ("player2", player2), ("stgMgr", stage), ("startText", Text("StartText", hud, "Ready")));
    }
}
