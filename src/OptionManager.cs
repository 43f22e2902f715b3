/*
 * Options screen controller. Start sets the difficulty dropdown to match GameDataManager, using
 * Easy→0, Normal→1 and Hard→2. The Change_* handlers store the chosen difficulty and call
 * OptionManager2 to disable the button for the current level and enable the others. NewDifChange
 * is the dropdown's handler and maps the index back to the enum. Other handlers toggle full screen
 * and load the title or Stage1 scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OptionManager : MonoBehaviour{

	//難易度変更ボタン
	[SerializeField]
	private Button window;
	[SerializeField]
    private Button full;

	//Sceneの変更(ゲーム・タイトル)
	[SerializeField]
	private Button s_game;
	[SerializeField]
	private Button r_title;

	// 各難易度に応じたボタンの活性化
	[SerializeField]
	private Dropdown difficulityDD;
	

	//現在の難易度を一時保存
	private Difficulity dif;

	// Use this for initialization
	void Start () {
		// 現在の難易度に応じたボタンの状態を変更
		dif = SingletonMonoBehaviour<GameDataManager>.Instance.difficulity;
		// Any value outside the three enum members leaves the dropdown at whatever value the scene
		// gave it.
		switch (dif) {
		case Difficulity.Easy:
			difficulityDD.value = 0;
			break;
		case Difficulity.Normal:
			difficulityDD.value = 1;
			break;
		case Difficulity.Hard:
			difficulityDD.value = 2;
			break;
		}

	}
	
	// Update is called once per frame
	void Update () {
		
	}

	//ボタンが押された際の処理
	private void Dif_Change(Difficulity dif){
		// Buttons are found by the child names EASY, NORMAL and HARD, so the scene's children must
		// use exactly these names. The current level's button becomes non-interactable.
		if (dif == Difficulity.Easy) {
			OptionManager2.Difficulty_Change ("EASY", false);
			OptionManager2.Difficulty_Change ("NORMAL", true);
			OptionManager2.Difficulty_Change ("HARD", true);
		}
		else if (dif == Difficulity.Normal) {
			OptionManager2.Difficulty_Change ("EASY", true);
			OptionManager2.Difficulty_Change ("NORMAL", false);
			OptionManager2.Difficulty_Change ("HARD", true);
		}
		else if (dif == Difficulity.Hard) {
			OptionManager2.Difficulty_Change ("EASY", true);
			OptionManager2.Difficulty_Change ("NORMAL", true);
			OptionManager2.Difficulty_Change ("HARD", false);
		}
	}

	public void Scene_Title (){
		SceneManager.LoadScene ("Title_Scene");
	}

	public void Scene_Game (){
		SceneManager.LoadScene ("Stage1");
	}
	//スクリーンの変更
	public void Screen_Change(){
        // Flips between full screen and windowed on each press.
        Screen.fullScreen = !Screen.fullScreen;
    }
	//難易度変更
	public void Change_Easy(){
		dif = Difficulity.Easy;
		Dif_Change (dif);
		// The data manager is updated after the buttons change, so both stay in step.
		SingletonMonoBehaviour<GameDataManager>.Instance.SetDifficulty(dif);
	}

	public void Change_Normal(){
		dif = Difficulity.Normal;
		Dif_Change (dif);
		SingletonMonoBehaviour<GameDataManager>.Instance.SetDifficulty(dif);
	}

	public void Change_Hard(){
		dif = Difficulity.Hard;
		Dif_Change (dif);
		SingletonMonoBehaviour<GameDataManager>.Instance.SetDifficulty(dif);
	}

	// dropdown用
	public void NewDifChange(int value){
		// Indices other than 0, 1 and 2 are ignored, and the difficulty is left unchanged.
		switch (value) {
			case 0:
				SingletonMonoBehaviour<GameDataManager>.Instance.SetDifficulty(Difficulity.Easy);
			break;
			case 1:
				SingletonMonoBehaviour< GameDataManager >.Instance.SetDifficulty(Difficulity.Normal);
			break;
			case 2:
				SingletonMonoBehaviour<GameDataManager>.Instance.SetDifficulty(Difficulity.Hard);
			break;
		}
	}

}
