/*
 * Sets up the level map when the scene starts. It loads the map save, or a new one at level 0,
 * gives each flag button its index and stars, marks the current level's flag and focuses the map
 * on it, hides later flags, and reports the star total. It then drops the current flag in with a
 * bounce and pulses a hint image beside it. Static helpers load, save and check the save under one
 * key.
 */
using System.Collections.Generic;
using DG.Tweening;
using Frictionless;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LevelController : MonoBehaviour {
	private const string SAVE_PATH = "KASave";

	[SerializeField]
	private  Sprite currentFlagSprite;
	[SerializeField]
	private Image hintImage;
	[SerializeField]
	private  MapController map;
	[SerializeField]
	private  Sprite startSprite;
	[SerializeField]
	private  List<FlagButton> levelButtonList = new List<FlagButton>();

	private MapSaveGame _save;


	// Use this for initialization
	void Start () {
		PlaceFlag();
		DoFlagAnimation();	
	}


	private void PlaceFlag(){
		_save = LoadGame(); 
		int score = 0;
		int totalScore = 0;
		for (int i = 0; i < levelButtonList.Count; i++) {
			levelButtonList[i].name = "flag " + i;
			// Levels missing from StarDictionary count as 0 stars.
			score = _save.StarDictionary.TryGetValue(i,out score) ? score : 0;
			totalScore += score;
			levelButtonList[i].SetInfo(i,score);
			// Flags before CurrentLevel keep the info just set; the flag at CurrentLevel gets the
			// current sprite with its stars hidden; flags after it are hidden.
			if(i < _save.CurrentLevel){
				continue;
			}
			else if(i == _save.CurrentLevel){
				levelButtonList[i].SetSprite(currentFlagSprite);	
				levelButtonList[i].ToggleStarPanel(false);
				map.FocusOnPosition(levelButtonList[i].transform);
			}
			else{
				levelButtonList[i].gameObject.SetActive(false);
			}
		}
		// The maximum is 3 stars per flag, so 10 flags give a TotalStar of 30.
		ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new UpdateStarMessage{Star = totalScore,TotalStar = levelButtonList.Count*3});
	}

	private void DoFlagAnimation(){
		// With a save, the hint pulses 5 times and then hides; with no save it loops forever (-1)
		// and uses startSprite.
		int loops = (CheckSaveGame())?5:-1;
		// This indexes by CurrentLevel, so CurrentLevel must be below the number of flag buttons.
		Vector3 currentPos = levelButtonList[_save.CurrentLevel].transform.localPosition;
		// Lifts the flag 400 units; after 1.5 s it bounces back down to its stored position over
		// 0.5 s.
		levelButtonList[_save.CurrentLevel].transform.localPosition += new Vector3(0f,400f,0f);
		levelButtonList[_save.CurrentLevel].transform.DOLocalMove(currentPos,0.5f).SetDelay(1.5f).SetEase(Ease.OutBounce).OnComplete(
			delegate {	
				if(!CheckSaveGame()){
					hintImage.sprite = startSprite;
				}
				hintImage.gameObject.SetActive(true);
				hintImage.transform.localPosition = currentPos + new Vector3(11,53,0f);
				DOTween.Sequence()	.Append(hintImage.transform.DOScale(new Vector3(1.1f,1.1f,1.1f),0.5f))
									.Append(hintImage.transform.DOScale(new Vector3(1f,1f,1f),0.5f))
				.SetLoops(loops)
				.OnComplete(delegate{
					hintImage.gameObject.SetActive(false);
				});
		});
	}

	#region SAVE&LOAD
	public static MapSaveGame LoadGame(){
		// A null result, or an object that is not a MapSaveGame, leads to a fresh save at level 0
		// with no stars.
		MapSaveGame save = SaveGameSystem.LoadGame(SAVE_PATH) as MapSaveGame;
		if(save == null){
			save = new MapSaveGame();
			save.StarDictionary = new Dictionary<int, int>();
			save.CurrentLevel = 0;
		}
		return save;
	}

	public static void SaveGame(MapSaveGame save){
		SaveGameSystem.SaveGame(save,SAVE_PATH);
	}
	public static bool CheckSaveGame(){
		// Loads the whole save only to test it, so this is true only when the stored object is a
		// MapSaveGame.
		MapSaveGame save = SaveGameSystem.LoadGame(SAVE_PATH) as MapSaveGame;
		return save != null;
	}

	#endregion
}
