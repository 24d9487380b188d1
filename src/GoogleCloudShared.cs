using UnityEngine;

#region enums

/** @brief Possible states of an achievement */
public enum GPAchievementState {
	/** @brief Achievement is unlocked */
	STATE_UNLOCKED = 0,

	/** @brief Achievement is visible to users */
	STATE_REVEALED = 1,

	/** @brief Achievement is only visible to users when they unlock it */
	STATE_HIDDEN = 2
};

/** @brief Enum defines the different Achievement types.*/
public enum GPAchievementType {
	/**
	 * @brief the standard achievement type. The achievement is granted when
	 * the unlock() method is called.
	 */
	TYPE_STANDARD = 0,

	/**
	 * @brief An incremental achievement is an achievement that is unlocked by
	 * performing a certain action a certain number of times: for instance,
	 * "runs 50 miles", or "spends 20 hours playing this game", etc. Every
	 * achievement has a
	 *  certain number of "steps": the number of times that action has to be
	 * performed in order to unlock that achievement. Calling the unlock()
	 * method on an incremental achievement will result in an error. Instead,
	 * you must update the progress of that incremental achievement using the
	 * increment(int numSteps) method, which will increment your achievement's
	 * progress by the specified number of steps. Once an incremental
	 * achievement's progress gets to 100%, it will become unlocked.
	 */
	TYPE_INCREMENTAL = 1
};

/** @brief Enum defines the possible time span values */
public enum GPBoardTimeSpan {
	/** @brief the date range is daily (today in user's local time) */
	TIME_SPAN_DAILY = 0,

	/** @brief The date range is weekly (last seven days in user's local
* time)*/
	TIME_SPAN_WEEKLY = 1,

	/** @brief The date range is all time (from the beginning of the game
* experience to now in user's local time) */
	TIME_SPAN_ALL_TIME = 2
};

/** @brief Enum defines the possible leaderboard collections */
public enum GPCollectionType {
	/** @brief Public collection */
	COLLECTION_PUBLIC = 0,

	/** @brief Social (people who the user has circled) */
	COLLECTION_SOCIAL = 1
};

/** @brief Enum defines the possible connection states */
public enum GPConnectionState {
	/** @brief not configured */
	STATE_UNCONFIGURED = 0,

	/** @brief not connected */
	STATE_DISCONNECTED,

	/** @brief connecting in progress */
	STATE_CONNECTING,

	/** @brief connected */
	STATE_CONNECTED
};

/// <summary>
/// These are plain int constants rather than an enum, so a slot passes wherever an int is expected.
/// Valid slots are 0 to 3.
/// </summary>
public static class GoogleCloudSlot {
	public const int SLOT_0 = 0;
	public const int SLOT_1 = 1;
	public const int SLOT_2 = 2;
	public const int SLOT_3 = 3;
}

#endregion

#region delegates

/** @brief Delegate for data event processing.*/
public delegate void DataEventHandlerFunction(CEvent e);

/// <summary>
/// This is the parameterless counterpart of DataEventHandlerFunction, for events that carry no
/// CEvent.
/// </summary>
public delegate void EventHandlerFunction();

#endregion
