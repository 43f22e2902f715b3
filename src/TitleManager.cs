/*
 * Title screen. Start clears the owata flag and resets game data. Update listens for the O key and
 * for the hidden key sequence. The public methods are button handlers that load the option,
 * Stage1, ranking and VS scenes, or quit the application.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TitleManager : MonoBehaviour {

	// スタートボタン
	[SerializeField]
	private Button StartButton;
	[SerializeField]
	private Button Ranking;
	[SerializeField]
	private Button Option;
	[SerializeField]
	private Button B_Exit;
	[SerializeField]
	private Button Vs;

	// Imageコンポーネント
	[SerializeField]
	private Image titleImage;

	// 隠し難易度発動のためのキー
	private KeyCode[] skipCommand = { KeyCode.P, KeyCode.U, KeyCode.R, KeyCode.O, KeyCode.S, KeyCode.E };
		// カウンター
	private int skipCommandIndex;
	
	/// <summary>
	/// The continue point written when the hidden sequence is completed.
	/// </summary>
	private const int lastContinuePointNumber = 10;

	//コントローラー用
	private string kakomiButtonName = "KakomiButton";
    private string xAxisInputName = "Horizontal";
    private string yAxisInputName = "Vertical";
    private float  input_range = 0.8f;

    void Start () {
		// ゲームデータをリセットする
		SingletonMonoBehaviour<GameDataManager>.Instance.owataMode = false;
		// Called on every visit to the title, so returning here discards game progress.
		SingletonMonoBehaviour<GameDataManager>.Instance.InitGameData ();
	}
	
	void Update () {
		// owataモード切り替えのためのキーをO
		if (Input.GetKeyDown (KeyCode.O)) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(AUDIO.SE_USIVOICE);
			// O is also the fourth key of the hidden sequence, so typing the sequence turns this
			// mode on as well.
			SingletonMonoBehaviour<GameDataManager>.Instance.owataMode = true;
			SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM (AUDIO.BGM_K22);
		}

		// 隠し() ステージ3のネタばれ難易度に移行
		// キーコードの配列の長さをレングスに代入
		int length = skipCommand.Length;
		// keydown系のイベントが起これば以下の処理を行う
		if (Input.anyKeyDown)
        {
			//配列の要素数文、以下の処理を行う
			for (int i = 0; i < length; i++){
				// もしi番目のキーが押されていた際にうごく処理
				if (Input.GetKeyDown (skipCommand[i])){
					// キーの配列順が一致していた場合
					if (skipCommand [i] == skipCommand [skipCommandIndex]) {
						//次の配列順を表すために１を足す
						skipCommandIndex++;
					}
					//もし一致していなかった場合、初期化して再び０から記録
					else{
						// A sequence key pressed out of order resets progress to 0, even if it is
						// the first key. Keys outside the array do not change the counter.
						skipCommandIndex = 0;
					}
					
					//もし、カウントが入力数と一致した場合
					if (skipCommandIndex == length){
						// Reached after P, U, R, O, S, E in order, which sets Hard, writes the
						// continue point and loads Stage3Ver2 directly.
						SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(AUDIO.SE_MAGICCHARGE1);
						Debug.Log ("You use Cheat");
						// 難易度変更
						SingletonMonoBehaviour<GameDataManager>.Instance.SetDifficulty(Difficulity.Hard);
							// コンティニューポイントの書き換え
							SingletonMonoBehaviour<GameDataManager>.Instance.SetLastContinuePointNumber(lastContinuePointNumber);
						// シーンの移行
						SceneManager.LoadScene("Stage3Ver2");
					}

				}					
			}

		}
	}

    //================================
    // ボタンの活性化、シーン切り替え、ボタン挙動
    //=================================
	// オプション画面に移行
	public void Scene_Option(){
		SceneManager.LoadScene ("Option");
	}
	// ステージ１に移行
	public void Scene_Game (){
		SceneManager.LoadScene ("Stage1");
	}
	// ランキングに移行
	public void Change_Easy(){
		// Despite its name, this handler opens the Easy ranking scene.
		SceneManager.LoadScene ("RankingEasy");
	}
	// vsモードに移行
	public void Scene_Vs(){
		SceneManager.LoadScene ("VSModeMenu");
	}
	// ゲームの終了
	public void Exit(){
		Application.Quit ();
	}

}
