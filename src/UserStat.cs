/*
 * Plain data structs holding two level values, plus an array wrapper.
 */
using UnityEngine;
public struct UserStat{
		public int atkLv;
		public int skillLv;
}

public struct UserStats{
	public UserStat[] stats;
}
