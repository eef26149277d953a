/*
 * Splits an owner row's completed-job and failed-job comment key lists into arrays. An unknown
 * owner gives an empty array.
 */
using System.Text.RegularExpressions;
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataFarmOwnersModel", fileName = "New DataFarmOwnersModel")]
public class DataFarmOwnersModel : BaseDataSheetModel<DataFarmOwners>
{
	public string[] GetJobCompleteCommentKeys(string identifier)
	{
		DataFarmOwners farmOwners = GetById(identifier);

		if (farmOwners == null)
		{
			return new string[] { };
		}

		// Regex.Split uses the exact pattern ", ", so "a, b" yields two keys but "a,b" stays as
		// one key.
		return Regex.Split(farmOwners.jobCompleteCommentKeys, ", ");
	}

	public string[] GetJobFailedCommentKeys(string identifier)
	{
		DataFarmOwners farmOwners = GetById(identifier);

		if (farmOwners == null)
		{
			return new string[] { };
		}

		return Regex.Split(farmOwners.jobFailedCommentKeys, ", ");
	}
}
