using UnityEngine;

/// <summary>
/// A popup box. OnStart runs each time the box is shown.
/// </summary>
public class BaseBox : MonoBehaviour {
	protected virtual void OnEnable(){
		OnStart();
	}

	protected virtual void OnStart(){
	}
}

public static class Config {
	// The more-games catalog. By default the stand-in catalog server on this machine (stubs/moregames).
	public static string MORE_GAME_URI = "http://127.0.0.1:8642/apps.json";
}

// Only named as types here: nothing in this project fills or reads them.
public class MonsterData {}
public class AchievementItem {}
