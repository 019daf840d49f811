/*
 * Processes cannon and supporter upgrade purchases that arrive as router messages. Start registers
 * both handlers and OnDestroy removes them. Each handler reads the item's next upgrade stats,
 * charges the shared GameUtils.Gold, broadcasts the new balance, applies the upgrade and refreshes
 * the matching sub-view.
 */
using Frictionless;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UpgradeShopView))]
public class UpgradeShopController : MonoBehaviour 
{
    #region properties
    public static Transform currentDragItem;
    #endregion
    public UpgradeShopView view;
    public static int currrentLevel = -1;
    // Use this for initialization
    void Start ()
    {
        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<UnlockAndUpgradeCanonMessage>(HandleUnlockCanonMessage);
        ServiceFactory.Instance.Resolve<MessageRouter>().AddHandler<UnlockAndUpgradeSupporterMessage>(HandleUnlockSupportMessage);
    }

    /// <summary>
    /// Removes the same delegates added in Start, so a destroyed controller is not called.
    /// </summary>
    void OnDestroy()
    {
        ServiceFactory.Instance.Resolve<MessageRouter>().RemoveHandler<UnlockAndUpgradeCanonMessage>(HandleUnlockCanonMessage);
        ServiceFactory.Instance.Resolve<MessageRouter>().RemoveHandler<UnlockAndUpgradeSupporterMessage>(HandleUnlockSupportMessage);
    }

    protected void HandleUnlockCanonMessage(UnlockAndUpgradeCanonMessage message)
    {
        var upgradeStats = message.CanonData.UpgradeStatData;
        // Null upgrade stats mean there is no further upgrade.
        if(upgradeStats != null)
        {
            // Equal gold is enough: with 100 gold and a cost of 100, the balance becomes 0.
            if(GameUtils.Gold >= upgradeStats.goldCost)
            {
                GameUtils.Gold -= upgradeStats.goldCost;
                // Raised after the deduction, so listeners receive the balance after the purchase.
                ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage( new UpdateMoneyMessage { Gold = GameUtils.Gold});
                message.CanonData.Upgrade();
                view.canonView.UpdateView();
            }
            else
            {
                 view.ShowNotEnoughGold();
            }
        }        
        else
        {
            Debug.Log("Upgrade Maxed!");
        }
        
    }

    protected void HandleUnlockSupportMessage(UnlockAndUpgradeSupporterMessage message)
    {
        // Same flow as the cannon handler, but it refreshes the supporter sub-view.
        var upgradeStats = message.SupporterData.UpgradeStatData;
        if(upgradeStats != null)
        {
            if(GameUtils.Gold >= upgradeStats.goldCost)
            {
                GameUtils.Gold -= upgradeStats.goldCost;
                ServiceFactory.Instance.Resolve<MessageRouter>().RaiseMessage( new UpdateMoneyMessage { Gold = GameUtils.Gold});
                message.SupporterData.Upgrade();
                view.supporterView.UpdateView();
            }
            else
            {
                 view.ShowNotEnoughGold();
            }
        }        
        else
        {
            Debug.Log("Upgrade Maxed!");
        }
    }
}
