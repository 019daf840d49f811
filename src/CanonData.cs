using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cannon as the shop's scene sets it. The first entry of statDataList is the unlock purchase;
/// UpgradeIndex 0 means locked and UpgradeIndex n owns level n.
/// </summary>
[System.Serializable]
public class CanonData{
        public string dataName;
        public Sprite presentImage;
        public List<CanonStatData> statDataList = new List<CanonStatData>();
        public int UpgradeIndex{get;set;}

        // Null while the cannon is locked.
        public CanonStatData CurrentStatData{get{return UpgradeIndex == 0 ? null : statDataList[UpgradeIndex-1];}}
        // Null at the last level.
        public CanonStatData UpgradeStatData{get{return UpgradeIndex < statDataList.Count ? statDataList[UpgradeIndex] : null;}}

        public void Upgrade(){
            UpgradeIndex++;
        }
}

[System.Serializable]
public class CanonStatData{
        public int goldCost;
        // A negative cap is unlimited.
        public int cap;
        public int minDamage;
        public int maxDamage;
        public float aoeRange;
        public float critRate;
}

/// <summary>
/// A supporter, with the same levels as a cannon.
/// </summary>
[System.Serializable]
public class SupporterData:CanonData{}
