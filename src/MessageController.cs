/*
 * Message types passed through the Frictionless MessageRouter. Each class is a plain payload whose
 * properties carry the data, and the two empty classes signal an event that carries no data.
 */
using Frictionless;
using UnityEngine;

public class BackTutorialMessage{}
public class LoadLevelMessage{
	public int Level{get;set;}
}

public class UnlockAndUpgradeCanonMessage{
	public CanonData CanonData{get;set;}
}

public class UnlockAndUpgradeSupporterMessage{
	public SupporterData SupporterData{get;set;}
}

public class UpdateCategoryDetailMessage{
	public MonsterData MonsterData{get;set;}
}

public class UpdateMoneyMessage{
	public int Gold{get;set;}
}

public class UpdateStarMessage{
	public int Star{get;set;}
	public int TotalStar{get;set;}
}

public class UpgradeTutorialMessage{}

public class ZoomMapMessage{
	public float ZoomSize{get;set;}
}
