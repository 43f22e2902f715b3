/*
 * Static helpers that switch the children of one Image by name, either changing their
 * interactability or their active state.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionManager2 : MonoBehaviour {
	/// <summary>
	/// Static and set in Awake, so an object with this component must be awake before any static
	/// call. The last one to wake is the one that is used.
	/// </summary>
	private static Image image;
	public void Awake(){
		image =  GetComponent<Image>();			
	}

	//難易度ボタンのON/OFF
	public static void Difficulty_Change(string name,bool o){

		foreach(Transform child in image.transform){
			if(child.name == name){

				var button = child.GetComponent<Button>();
					button.interactable = o;

			}
		}
	}

	//難易度ボタンのON/OFF(object指定)
	public static void Active_Change(string name,bool o){

		foreach(Transform child in image.transform){
			if(child.name == name){

				child.gameObject.SetActive (o);

			}
		}
	}
}
