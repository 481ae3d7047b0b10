namespace UserInterface
{
    /// <summary>
    /// Opens the resource list for one slot of a customizable resource bar, so the resource picked
    /// there is put into that slot.
    /// </summary>
    public class UICustomizeResourceData
    {
        public int SlotID { get; set; }
    }
}
