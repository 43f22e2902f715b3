/*
 * Normal ranking screen, which reads its scores from a fixed path through RankingBase.ReadFile.
 */
using UnityEngine;

public class Ranking_Normal : RankingBase {

	private string data_pass2;


	void Start () {
		data_pass2 = "Score/test2";

		ReadFile (data_pass2);
	}


	public override void Update(){
	}
}
