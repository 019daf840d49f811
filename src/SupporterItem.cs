/*
 * Shows one supporter as a toggle in a shared group. Selecting it passes its data to the view's
 * callback, and UpdateStatus shows the gray-scale material and the lock when UpgradeIndex is 0 and
 * clears them otherwise.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class SupporterItem:MonoBehaviour{
    [SerializeField]
    private Image _image;
    [SerializeField]
    private Toggle _toggle;
    [SerializeField]
    private Material _grayScale;
    [SerializeField]
    private GameObject _lock;

    private SupporterData _supporterData;
    

    public void SetData(SupporterData supporterData, SupporterView.SupporterItemDelegate buttonAction,ToggleGroup canonToggleGroup, bool isFirst){
        _supporterData = supporterData;
        UpdateStatus();
        _image.sprite = _supporterData.presentImage;
        _toggle.group = canonToggleGroup;
        _toggle.isOn = isFirst;
        // Only the turn-on event is forwarded, so when the group switches, just the newly selected
        // item is reported.
        _toggle.onValueChanged.AddListener(delegate(bool isON){
            if(buttonAction != null && isON)
            {
                buttonAction(_supporterData);
            }
        });
        if(isFirst){
            // The listener did not exist when isOn was set, so the first item fires it explicitly
            // to show its data at start.
            _toggle.onValueChanged.Invoke(isFirst);
        }
    }
    public bool IsON{get{return _toggle.isOn;}}
    public Material CurrentMaterial{get{return _image.material;}}
    /// <summary>
    /// Call this again after the data's UpgradeIndex changes; sprite, material and lock are all
    /// reset from the data each time.
    /// </summary>
    public void UpdateStatus(){
        _image.sprite = _supporterData.presentImage;
        if (_supporterData.UpgradeIndex == 0)
        {
            _image.material = _grayScale;
            _lock.SetActive(true);
        }
        else
        {
            _image.material = null;
            _lock.SetActive(false);
        }
    }
}
