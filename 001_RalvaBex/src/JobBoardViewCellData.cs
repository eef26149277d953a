using System.Collections.Generic;

/// <summary>
/// One offered job as a row of the jobs board.
/// </summary>
public class JobBoardViewCellData
{
    public int jobIndex;
    public string titleKey;
    public string subTitleKey;
    public string descriptionKey;
    public int targetJobTime;
    public int moneyReward;
    public int bonusMoneyReward;
    public bool rewardBonus;
    public List<string> presentedEquipmentIconsNames = new List<string>();
}
