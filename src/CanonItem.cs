/*
 * Shows one cannon as a toggle in a shared toggle group. SetData stores the data, sets the sprite
 * and group, and wires the toggle so that turning it on passes the data to the view's callback.
 * UpdateStatus switches between the gray-scale material with the lock shown, when UpgradeIndex is
 * 0, and no material with the lock hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

 public class CanonItem:MonoBehaviour{
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Toggle _toggle;
        [SerializeField]
        private Material _grayScale;
        [SerializeField]
        private GameObject _lock;

        private CanonData _canonData;
       

        public void SetData(CanonData canonData,CanonView.CanonItemDelegate buttonAction,ToggleGroup canonToggleGroup,bool isFirst){
            _canonData = canonData;
            UpdateStatus();
            _image.sprite = _canonData.presentImage;
            _toggle.group = canonToggleGroup;
            _toggle.isOn = isFirst;
            // The listener ignores the off transition, so when the group switches toggles only the
            // newly selected item calls buttonAction.
            _toggle.onValueChanged.AddListener(delegate(bool isON){
                if(buttonAction != null && isON)
                {
                    buttonAction(_canonData);
                }
            });
            if(isFirst){
                // Setting isOn happened before the listener was added, so that change reached no
                // callback; the first item invokes it by hand so its data is shown at start.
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
            _image.sprite = _canonData.presentImage;
            if(_canonData.UpgradeIndex == 0)
            {
                _image.material = _grayScale;
                _lock.SetActive(true);
            }
            else{
                _image.material = null;
                _lock.SetActive(false);
            }
        }
 }
