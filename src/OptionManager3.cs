/*
 * Keeps the BGM and SE volume sliders in sync with AudioManager. Start loads the current volumes
 * into the sliders, and Update writes them back every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OptionManager3 : MonoBehaviour {
    [SerializeField]
	private Slider bgmSlider;
    [SerializeField]
    private Slider seSlider;

	private float b_level;
	private float s_level;

	// ゲーム開始時にスライダーの値をaudioManagerと同期
	void Start () {
		bgmSlider.value = SingletonMonoBehaviour<AudioManager>.Instance.GetBGMVolume();
		seSlider.value = SingletonMonoBehaviour<AudioManager>.Instance.GetSEVolume();
	}
	public void Update(){
		// スライダーの値を逐一記録し、オーディオマネージャに書き込む
		b_level = bgmSlider.value;
		s_level = seSlider.value;
		// Pushed every frame even when nothing changed, so the AudioManager volume always follows
		// the sliders.
		SingletonMonoBehaviour<AudioManager>.Instance.ChangeVolume(b_level,s_level);
	}
}
