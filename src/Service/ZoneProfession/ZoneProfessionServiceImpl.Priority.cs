namespace Service.ZoneProfession
{
	public partial class ZoneProfessionServiceImpl
	{
		/// <summary>
		/// Takes the profession out of the zone's priority list again, the counterpart of
		/// _AddProfToFrontOfPriorityProfessionList.
		/// </summary>
		public void _RemoveProfToFrontOfPriorityProfessionList(int zone, int profession){
			data.zonePriorityOrderedProfessionList[zone].Remove(profession);
		}
	}
}
