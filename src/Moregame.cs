/*
 * Fills a pop-up with a list of other apps. MoreGameBox keeps one shared instance loaded from
 * Resources. On start, unless already loaded, it downloads a JSON list, turns each entry under
 * _embedded.apps into an AppInfo, then clones a template AppInfoItem for each app and loads them
 * one after another. Each item shows its name and description, downloads its icon, slides its
 * content in, and opens the store page for its AppId when pressed.
 */
using System.Collections;
using System.Collections.Generic;
using QuavaRix.GUIAnimator;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class AppInfoItem : MonoBehaviour {

	[SerializeField]
	private RectTransform loadingPanel,contentPanel;

	[SerializeField]
	private RawImage icon;
	[SerializeField]
	private Text name,description;

	private AppInfo _info;
	public IEnumerator LoadInfo(AppInfo info){
		_info = info;
		name.text = _info.Name;
		description.text = _info.Description;

		WWW www = new WWW(info.IconURL);
		yield return www;
		// On a failed download the item keeps its loading panel and its name is replaced by an
		// error text.
		if(www.error == null){
			OnLoadingComplete(www.texture);
		}
		else{
			name.text = "Loading error!";
		}
	}
	private void OnLoadingComplete(Texture2D tex) {
		if(tex != null){
			icon.texture = tex;
		}
		loadingPanel.gameObject.SetActive(false);
		contentPanel.gameObject.SetActive(true);
		// Places the content one panel width to the right, then slides it to x 0 over one second.
		contentPanel.localPosition = new Vector3(contentPanel.rect.width,0);
		contentPanel.DOLocalMoveX(0,1);
	}

	public void OnOpenButtonClick(){
		// Pressing before LoadInfo has run does nothing.
		if(_info == null)	return;
		Application.OpenURL(string.Format("market://details?id={0}",_info.AppId));
	}
}

public class MoreGameBox : BaseBox {

	[SerializeField]
	private AppInfoItem item;

	private bool isLoaded;
	private static GameObject instance;
	private List<AppInfo> listApp = new List<AppInfo>();
	public static MoreGameBox Setup(){
		// Only one pop-up object is ever created; later calls reactivate it and return its
		// MoreGameBox.
		if(instance == null){
			instance = Instantiate((Resources.Load("Joker2x/Prefabs/Boxs/MoreGamePopup"))as GameObject);
		}
		instance.SetActive(true);
		return instance.GetComponent<MoreGameBox>();
	}

	protected override void OnStart()
	{
		// isLoaded is set only after a successful parse, so a failed download is retried the next
		// time the box starts.
		if(!isLoaded)
			StartCoroutine(LoadJSON());
	}
	private IEnumerator LoadJSON(){
		string url = Config.MORE_GAME_URI;
		string suffix = "?type=0";
		WWW www = new WWW(url+suffix);
		yield return www;
		if(www.error == null){
			ProcessJSON(www.text); 
			yield return StartCoroutine(LoadInfo());
		}
		else{
			Debug.Log ("ERROR: " + www.error); 
		}
	}
	private void ProcessJSON(string jsonString){
		JSONArray apps = JSON.Parse(jsonString)["_embedded"]["apps"].AsArray;
		for (int i = 0; i < apps.Count; i++)
		{
			listApp.Add(new AppInfo{AppId = apps[i]["appId"],Description = apps[i]["description"],IconURL = apps[i]["icon"],Name = apps[i]["name"],URL = apps[i]["url"]});
		}
		isLoaded = true;
	}
	private IEnumerator LoadInfo(){
		foreach (var info in listApp)
		{
			var newItem = Instantiate(item);
			newItem.transform.SetParent(item.transform.parent,false);
			newItem.gameObject.SetActive(true);
			// Moving the template to the end keeps each new item ahead of it in sibling order, so
			// items appear in list order.
			item.transform.SetAsLastSibling();
			// Waiting for each item means the icons load one at a time.
			yield return StartCoroutine(newItem.LoadInfo(info));
		}
		// The template is hidden only after every item has finished loading.
		item.gameObject.SetActive(false);

	}


}
public class AppInfo{
	public string AppId{get;set;}
	public string Name{get;set;}
    public string Description{get;set;}
    public string IconURL{get;set;}
    public string URL{get;set;}

}
