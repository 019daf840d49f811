using UnityEngine;

public class UIAchivementItem : MonoBehaviour {
	/// <summary>
	/// Unity does not serialize this field or show it in the inspector; it is set at runtime.
	/// </summary>
	[System.NonSerialized]
	public AchievementItem item;
	// Use this for initialization
	void Start () {
	}

}
