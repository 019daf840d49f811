/*
 * Builds the cannon selection list and shows the selected cannon's preview, stats and costs.
 * SetData creates one CanonItem per data entry, all in one toggle group, with ShowCanonData as
 * their callback; the first item selects itself, which runs UpdateView. UpdateView refreshes the
 * lock state of every item, fills the texts and level lines, and cross-fades the preview through
 * the material's "_Value2" float, using tweens tagged with ID. The unlock/upgrade button raises an
 * UnlockAndUpgradeCanonMessage for the selected data and does not change the data itself.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Frictionless;

public class CanonView:MonoBehaviour{
        /// <summary>
        /// Every preview tween carries this id, so DOTween.Kill(ID) can stop them all together.
        /// </summary>
        private const string ID = "CANON_VIEW";
        public delegate void CanonItemDelegate(CanonData data);
        [SerializeField]
        protected Transform canonContainer;
        [SerializeField]
        protected CanonItem canonItemPrefab;
        [SerializeField]
        protected ToggleGroup canonToggleGroup;
        [SerializeField]
        protected Image previewImage;
        [SerializeField]
        protected Text statText;
        [SerializeField]
        protected Text costText;
        [SerializeField]
        protected Text upgradeCostText;
        [SerializeField]
        protected Text canonNameText;
        [SerializeField]
        protected GameObject unlockPanel;
        [SerializeField]
        protected GameObject upgradePanel;
        [SerializeField]
        protected GameObject levelPanel;
        private CanonData _canonData;
        private Material _material;
        [SerializeField]
        private List<Image> goldLineList = new List<Image>();
        [SerializeField]
        private float _animateDuration = 0.5f;
        private List<CanonItem> canonItemList= new List<CanonItem>();


        public  void SetData(List<CanonData> canonModelList){
            bool isFirst = true;
            foreach(CanonData data in canonModelList){
                var canon = Instantiate(canonItemPrefab);
                canon.transform.SetParent(canonContainer,false);
                canon.transform.name = data.dataName;
                // isFirst is true only for the first entry, which makes it the selected toggle and
                // fires ShowCanonData once during setup.
                canon.SetData(data,ShowCanonData,canonToggleGroup,isFirst);
                isFirst = false;
                canonItemList.Add(canon);
            }
        }
        protected void ShowCanonData(CanonData data)
        {
            // Selecting the same data again is ignored, so UpdateView is not rerun and its
            // animation is not restarted.
            if (_canonData != data)
            {
                _canonData = data;
                UpdateView();
            }
        }
        public void UpdateView()
        {
            UpdateTabs();
            StringBuilder builder = new StringBuilder();
            
            CanonStatData statData = _canonData.CurrentStatData;
            float grayScaleValue = 0;
            // A null current stat marks a locked cannon: the unlock panel is shown, the next
            // level's stats and cost are displayed, and the gray value is 1 instead of 0.
            if(statData == null){
                ToggleUnlockPanel(true);
                statData = _canonData.UpgradeStatData;
                grayScaleValue = 1;
            }
            else{
                ToggleUnlockPanel(false);
                grayScaleValue = 0;
            }

            // Completes any running tweens with this id at their end values, callbacks included,
            // and then resets _Value2 to 0 so the new fade starts from a known state.
            DOTween.Kill(ID, true);
            previewImage.material.SetFloat("_Value2",0);
            // Fades out over _animateDuration, swaps the sprite and _Value1 while the preview is
            // hidden, then fades back in; with the default of 0.5 the whole swap takes 1 second.
            DoVanishAnimate(0f, 0.9f, _animateDuration).OnComplete(delegate {
                previewImage.material.SetFloat("_Value1",grayScaleValue);
                previewImage.sprite = _canonData.presentImage;
                previewImage.SetNativeSize();
                DoVanishAnimate(0.9f,0f,_animateDuration);
            });
            costText.text = statData.goldCost.ToString();

            if(_canonData.CurrentStatData == null){
                levelPanel.SetActive(false);
            }
            else{
                levelPanel.SetActive(true);
                // Turns on the first UpgradeIndex-1 lines. For UpgradeIndex 3, indices 0 and 1 are
                // on and the rest are off; for UpgradeIndex 1 or less, none are on.
                for (int i = 0; i < goldLineList.Count; i++)
                {
                    if(i < (_canonData.UpgradeIndex-1)){
                        goldLineList[i].gameObject.SetActive(true);
                        continue;
                    }
                    goldLineList[i].gameObject.SetActive(false);
                }
            }
            

            canonNameText.text = _canonData.dataName;
            builder.Remove(0,builder.Length);
            // A negative cap is displayed as Unlimited; otherwise the number itself is printed.
            builder.AppendFormat("Capacity: {0}", statData.cap < 0 ? "Unlimited" : statData.cap.ToString());
            builder.AppendLine();
            builder.AppendFormat("Damage: {0} ~ {1}", statData.minDamage, statData.maxDamage);
            builder.AppendLine();
            builder.AppendFormat("AOE: {0}", statData.aoeRange);
            builder.AppendLine();
            builder.AppendFormat("Crit rate: {0}", statData.critRate);
            statText.text = builder.ToString();
            // statData is reused for the next level's data; when there is none, the upgrade cost
            // shows Maxed! and the method ends.
            statData = _canonData.UpgradeStatData;
            if (statData == null)
            {
                upgradeCostText.text = "Maxed!";
                return;
            }
            
            upgradeCostText.text = statData.goldCost.ToString();
        }
        public void OnClickUnlockAndUpgradeButton()
        {
            // With no next level there is nothing to unlock or upgrade, so there is no animation
            // and no message.
            if(_canonData.UpgradeStatData == null)
                return;

            DoVanishAnimate(0f, 0.9f, _animateDuration).OnComplete(delegate{
                DoVanishAnimate(0.9f,0f,_animateDuration);
            });
            // Only the message is raised here; the stats and texts stay as they are until
            // UpdateView runs again.
            ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new UnlockAndUpgradeCanonMessage{CanonData = _canonData});
        }
        private void ToggleUnlockPanel(bool isUnlock)
        {
            if (isUnlock)
            {
                unlockPanel.SetActive(true);
                upgradePanel.SetActive(false);
                return;
            }
            unlockPanel.SetActive(false);
            upgradePanel.SetActive(true);
        }
        private void UpdateTabs(){

            foreach(CanonItem item in canonItemList){
               item.UpdateStatus();
            }
        }
        /// <summary>
        /// Tweens a local copy of beginValue toward endValue and writes each step into the
        /// material's _Value2. The returned Tweener carries ID, so callers can chain OnComplete on
        /// it and Kill can find it.
        /// </summary>
        private Tweener DoVanishAnimate(float beginValue,float endValue,float duration){
            return DOTween.To(()=>beginValue,x=>{
                    beginValue = x;
                    previewImage.material.SetFloat("_Value2",beginValue);
                },endValue,duration).SetId(ID);
        }
}
