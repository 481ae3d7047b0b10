/*
 * Collects the tags set and unset on one entity that fall inside an interest mask. On the next
 * change check it hands both masks to the update callback and then clears them.
 */
using Components;
using Leopotam.EcsLite;

namespace Service.Data
{
public class TagSubscription : DataSubscriptionBase
{
	#region constructor
	public TagSubscription(object owner, int entity, int options, ulong tagMask, System.Action<int, Bitmask, Bitmask> updateCallback, System.Action<int> onDestroyEntityCallback)
		: base(owner, entity, options)
	{
		this.interestTagMask.currentBitmask = tagMask;
		this.updateCallback                 = updateCallback;
		this.destroyEntityCallback          = onDestroyEntityCallback;
	}
	#endregion

	private bool IsInterestedInTag(ulong tagMask) { 
		// ~15ul clears bits 0 to 3, so tags in those bits never count. Example: interest 0x32 with
		// tags 0x12 gives 0x10, which counts; tags 0x02 give 0, which is ignored.
		ulong res = tagMask & this.interestTagMask.currentBitmask & (~15ul);
		return res != 0; }

	public void AddSetTags(ulong tags)
	{
		if(!IsInterestedInTag(tags)) return;
		// SetBits receives the full tags value, not just the bits inside the interest mask, so
		// tags 0x12 pass both 0x10 and 0x02.
		this.setMask.SetBits(tags);
		this.Dirty = true;
	}
	public void AddUnSetTags(ulong tags)
	{
		if(!IsInterestedInTag(tags)) return;
		this.unsetMask.SetBits(tags);
		this.Dirty = true;
	}
	public void ClearTags()
	{
		this.setMask.Clear();
		this.unsetMask.Clear();
		this.Dirty       = false;
	}
	// SetMask is more like change bits or bits added, depends on how it was added
	public ulong SetMask => this.setMask.currentBitmask;
	public ulong UnSetMask => this.unsetMask.currentBitmask;

	public         bool          Dirty { get; set; }
	public override bool _CheckForChangesAndTrigger(ref DirtyComponent dirtyComponent)
	{
		if(!Dirty) return false;
		_TriggerUpdateCallback();
		ClearTags();
		return true;
	}

	public override void _TriggerCreationCallback() { }
	public override void _TriggerDestructionCallback()
	{
		if(destroyEntityCallback != null) destroyEntityCallback(watchedEntity);
		this.Unsubscribe();
	}
	/// <summary>
	/// The update callback is called without a null check, so one must be supplied.
	/// </summary>
	public override void _TriggerUpdateCallback()      { this.updateCallback(watchedEntity, setMask, unsetMask); }
	/// <summary>
	/// Every interest bit is registered, including bits 0 to 3, which IsInterestedInTag ignores.
	/// </summary>
	public override void registerInterest(ref EcsWorld.EntityData.EntityDataBitmask interest) { interest.tagBitMask |= interestTagMask.currentBitmask; }

	private System.Action<int, Bitmask, Bitmask> updateCallback;
	private System.Action<int>                        destroyEntityCallback;
	readonly         Bitmask                          interestTagMask;
	Bitmask                                           setMask;
	Bitmask                                           unsetMask;
}
}
