/*
 * Holds the saved state of the technology system: unlocked technology IDs, global and per-branch
 * tech points, running research entries with their timers and pause flags, and the highest
 * specialization value reached per specialization. Observable fields let listeners react to
 * changes. The constructors set counters and timers to zero without notifying anyone.
 */
using Data.Technology;
using System;
using System.Collections.Generic;
using Service.Data;

namespace Service.Technology
{
	public class ServiceData
	{
		public List<TechBranchData> techBranchData = new List<TechBranchData>();

		[Serializable]
		public class TechBranchData
		{
			public TechnologyBranch branch;
			public ObservableData<int> techpoints = new ObservableData<int>();
			public TechBranchData(TechnologyBranch branch)
			{
				this.branch = branch;
				techpoints.SetValueWithoutNotify(0);
			}
		}


		[Serializable]
		public class Research
		{
			public int technology;
			public int zoneID;
			public ObservableData<float> timer = new ObservableData<float>();
			public ObservableData<bool> isPaused = new ObservableData<bool>();

			public Research(int technology, int zoneID)
			{
				this.technology = technology;
				this.zoneID = zoneID;
				timer.SetValueWithoutNotify(0);
				isPaused.SetValueWithoutNotify(false);
			}
		}

		public HashSet<int> unlockedTechnologies;
		public ObservableList<int> recentlyUnlockedTechnologies = new ObservableList<int>();
		public ObservableData<int> techpoints = new ObservableData<int>();

		/// <summary>
		/// The list sits inside an ObservableData, so adding or removing entries changes nothing
		/// observable by itself; the service calls MarkDirty after each such change.
		/// </summary>
		public ObservableData<List<Research>> currentResearch = new ObservableData<List<Research>>();

		/// <summary>
		/// Indexed by the integer value of a zone specialization; each slot holds the largest value
		/// reported for it so far.
		/// </summary>
		public int[] zoneSpecializationCurrentMax;
	}
}
