/*
 * Names and configures a level button from a campaign and level index, passing campaign, level and
 * sub-level to the wrapped button.
 */
using UnityEngine;

public class LevelButtonNewLoaderUnity : LevelButtonLoaderUnityAbstract
{
    public int levelIndex;
    public Campaign campaign;
	
	protected override string GenerateDesiredButtonName()
	{
        // A sub-level suffix is added only when positive, e.g. campaign 1, level 3, sub-level 2
        // gives "LevelButtonLoaderUnity1-3_2".
        if (subLevelIndex > 0)
		{
		    return "LevelButtonLoaderUnity" + (int)campaign + "-" + levelIndex + "_" + subLevelIndex;
		}
		
        return "LevelButtonLoaderUnity" + (int)campaign + "-" + levelIndex;
	}
	
	public override void SetLevelToInternalLevelButton()
	{
        levelButton.SetCampaignAndLevelIndex(campaign, levelIndex, subLevelIndex);
	}
	
	public override int GetTotalLevelIndex()
	{
		CampaignLevelIndex campaignLevelIndex = CampaignLevelIndex.ConstructCorrectLevelIndex(campaign, levelIndex);
		// Falls back to 0 when no index can be built.
		if (campaignLevelIndex != null)
		{
		    return campaignLevelIndex.GetTotalIndex();
		}
		
		return 0;
	}
}
