using UnityEngine;

/**
 * @brief Enum defines possible results from AndroidDialogHelper open and close window actions.
 */
public enum AndroidDialogResult {
	/// <summary>
	/// Values after YES count up from 0: NO is 1, RATED 2, REMIND 3, DECLINED 4.
	/// </summary>
	YES = 0,
	NO,
	RATED,
	REMIND,
	DECLINED
};
