/*
 * Hard ranking screen, which reads its scores from a fixed path through RankingBase.ReadFile.
 */
using UnityEngine;

public class Ranking_Hard : RankingBase {

	private string data_pass3;


	void Start () {
		data_pass3 = "Score/test3";
		ReadFile (data_pass3);
	}


	public override void Update(){
	}
}
