/*
 * Groups what one job log entry shows: job, field, owner, rewards, timing and equipment.
 */
using System.Collections.Generic;

public struct JobLogViewData
{
	public JobDesignData jobDesignData;
	public int rewardMoney;
	public int bonusRewardMoney;
	public int jobCompletionTime;
	public float currentReputation;
	public FarmField field;
	public string ownerName;
	public string ownerIconFileName;
	public bool canBeCanceled;
	/// <summary>
	/// A List is a reference type, so copies of this struct share one list.
	/// </summary>
	public List<string> equipmentUsed;
	public FieldCropType fieldCropType;
	public JobTypes jobType;
}
