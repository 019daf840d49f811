using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the shop's two tabs and hands each the list that the scene sets.
/// </summary>
public class UpgradeShopView : MonoBehaviour
{
    public CanonView canonView;
    public SupporterView supporterView;
    [SerializeField]
    private List<CanonData> canonDataList = new List<CanonData>();
    [SerializeField]
    private List<SupporterData> supporterDataList = new List<SupporterData>();
    [SerializeField]
    private GameObject notEnoughGoldPanel;

    void Start ()
    {
        canonView.SetData(canonDataList);
        supporterView.SetData(supporterDataList);
    }

    public void ShowNotEnoughGold()
    {
        notEnoughGoldPanel.SetActive(true);
    }
}

/// <summary>
/// The player's gold, which the shop reads and lowers.
/// </summary>
public static class GameUtils
{
    public static int Gold;
}
