using System.Collections.Generic;
using Frictionless;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level's flag on the map. Its click raises LoadLevelMessage with its level.
/// </summary>
public class FlagButton : MonoBehaviour {
	[SerializeField]
	private Image flagImage;
	[SerializeField]
	private GameObject starPanel;
	[SerializeField]
	private List<GameObject> starList = new List<GameObject>();

	private int _level;

	/// <summary>
	/// Keeps the level and shows that many of the three stars.
	/// </summary>
	public void SetInfo(int level,int stars){
		_level = level;
		for (int i = 0; i < starList.Count; i++) {
			starList[i].SetActive(i < stars);
		}
	}

	public void SetSprite(Sprite sprite){
		flagImage.sprite = sprite;
	}

	public void ToggleStarPanel(bool isShow){
		starPanel.SetActive(isShow);
	}

	public void OnClick(){
		ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new LoadLevelMessage{Level = _level});
	}
}
