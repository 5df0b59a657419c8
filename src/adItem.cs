/*
 * Splits an '&'-separated record; it needs five parts, and the fifth must parse as an integer for
 * a_Reward.
 */
using UnityEngine;

public class adItem {

	public string Name;
	public string AppKey;
	public string IconName;
	public string Introduce;

	public string a_Detail;

	public int a_Reward;

	public Texture2D Texture;

	public adItem (string data) {
		string[] fields = data.Split('&');

		Name = fields[0];
		AppKey = fields[1];
		IconName = fields[2];
		Introduce = fields[3];

		a_Reward = int.Parse(fields[4]);
	}
}
