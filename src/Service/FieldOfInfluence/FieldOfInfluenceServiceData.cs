/*
 * Serializable state for the field-of-influence move mode: the id of the entity being moved and an
 * observable flag that is true while the mode runs.
 */
using Service.Data;
using System;

namespace Service.FieldOfInfluence
{
    [Serializable]
    public class FieldOfInfluenceServiceData
    {
        [Serializable]
        public class MoveFieldOfInfluenceModeData
        {
            public int entity; //which entity is moved?
            public ObservableData<bool> isModeActive = new ObservableData<bool>();
        }

        public MoveFieldOfInfluenceModeData moveFOIData = new MoveFieldOfInfluenceModeData();
    }
}
