/*
 * Container for every grid's data, plus the global grid count, the global grid data and two
 * further int fields.
 */
namespace Service.CoarseGrid {
    // -------------------------- General Types

    // Service data
    public class ServiceData 
    {
        public GridData[] gridData;
        public int globalGridAmount;
        public GlobalGridData[] globalGridData;
        public int globalGridAll;
        public int globalGridAudio;
    }
}
