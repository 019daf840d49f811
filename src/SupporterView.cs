/*
 * Builds one item per supporter from the prefab, under the tab's container and toggle group, and
 * hands each item ShowSupporterData as its callback. That callback keeps the supporter it is given
 * for the button, then shows it as a cannon would be shown. The button raises
 * UnlockAndUpgradeSupporterMessage only while that supporter has a next level. UpdateView
 * refreshes every item's status before the base view.
 */
using System.Collections.Generic;
using UnityEngine;
using Frictionless;

/// <summary>
/// The supporter tab. It shows the selected supporter as CanonView shows a cannon; its button raises
/// UnlockAndUpgradeSupporterMessage.
/// </summary>
public class SupporterView:CanonView{
        public delegate void SupporterItemDelegate(SupporterData data);
        [SerializeField]
        protected SupporterItem supporterItemPrefab;
        private SupporterData _supporterData;
        private List<SupporterItem> supporterItemList = new List<SupporterItem>();

        public void SetData(List<SupporterData> supporterModelList){
            bool isFirst = true;
            foreach(SupporterData data in supporterModelList){
                var supporter = Instantiate(supporterItemPrefab);
                supporter.transform.SetParent(canonContainer,false);
                supporter.transform.name = data.dataName;
                // Only the first item is passed true for its last argument.
                supporter.SetData(data,ShowSupporterData,canonToggleGroup,isFirst);
                isFirst = false;
                supporterItemList.Add(supporter);
            }
        }
        private void ShowSupporterData(SupporterData data)
        {
            _supporterData = data;
            ShowCanonData(data);
        }
        /// <summary>
        /// Refreshes the lock state of every item, then the shown supporter.
        /// </summary>
        public new void UpdateView()
        {
            foreach(SupporterItem item in supporterItemList){
               item.UpdateStatus();
            }
            base.UpdateView();
        }
        public void OnClickUnlockAndUpgradeSupporterButton()
        {
            // At the last level UpgradeStatData is null, so nothing is raised.
            if(_supporterData.UpgradeStatData == null)
                return;

            ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage(new UnlockAndUpgradeSupporterMessage{SupporterData = _supporterData});
        }
}
