/*
 * ScriptableObject holding a cursor texture and hotspot for each cursor type. Initialize turns the
 * serialized array into a lookup keyed by the enum's integer value, and must run before
 * GetDataForCursorType.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Service.Cursor
{
    [CreateAssetMenu(fileName = "CursorSettings", menuName = "Settings/CursorSettings", order = 2)]
    public class CursorSettings : ScriptableObject
    {
        public const string EXPECTED_PATH = "Settings/CursorSettings";

        [SerializeField]
        private CursorData[] cursorData;
        private Dictionary<int, CursorData> cursorDataLUT;


        public void Initialize()
        {
            cursorDataLUT = new Dictionary<int, CursorData>();
            for (int i = 0, c = cursorData.Length; i < c; i++)
            {
                var data = cursorData[i];
                // Two entries with the same cursor type make Add throw.
                cursorDataLUT.Add((int)data.CursorType, data);
            }
        }

        public CursorData GetDataForCursorType(EZ2EnumPool.CursorEnum cursorType)
        {
            // A cursor type with no entry throws KeyNotFoundException.
            return cursorDataLUT[(int)cursorType];
        }

        [System.Serializable]
        public class CursorData
        {
            [SerializeField]
            private EZ2EnumPool.CursorEnum cursorType;

            [SerializeField]
            private Texture2D graphic;

            [SerializeField]
            private Vector2 hotspot;

            public EZ2EnumPool.CursorEnum CursorType { get => cursorType; }
            public Texture2D Graphic { get => graphic; }
            public Vector2 Hotspot { get => hotspot; }
        }
    }
}
