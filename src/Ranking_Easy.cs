/*
 * Easy ranking screen, which reads its scores from a fixed path through RankingBase.ReadFile.
 */
using UnityEngine;

public class Ranking_Easy : RankingBase {


	private string data_pass1;


	void Start () {
		data_pass1 = "Score/test1";
		ReadFile (data_pass1);
	}

	public override void Update(){
	}
}
