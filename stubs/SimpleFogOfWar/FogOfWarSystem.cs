// Stand-in for the Simple Fog of War package's FogOfWarSystem: the revealed map as a grid that the saves write and read back.
using System;
using System.IO;
using UnityEngine;

namespace SimpleFogOfWar
{
    // The fog covers the object's area: centred on its position, as wide (x) and deep (z) as its scale.
    // It is a square grid of Resolution x Resolution cells, row by row along z; a cell is 1 once revealed.
    public class FogOfWarSystem : MonoBehaviour
    {
        public static FogOfWarSystem Instance { get; private set; }
        public static bool initialized { get; private set; }

        public float viewDistance = 0.1f;
        public int Resolution { get; private set; } = 128;
        byte[] revealed;

        void Awake()
        {
            Instance = this;
            SetResolution(Resolution);
            initialized = true;
        }

        void OnDestroy()
        {
            if (Instance != this) return;
            Instance = null;
            initialized = false;
        }

        public void SetResolution(int resolution)
        {
            Resolution = resolution;
            revealed = new byte[resolution * resolution];
        }

        public byte[] GetPersistentData()
        {
            return (byte[])revealed.Clone();
        }

        public void LoadPersistentData(byte[] data)
        {
            ClearPersistenFog();
            Array.Copy(data, revealed, Math.Min(data.Length, revealed.Length));
        }

        // Old saves: 16 rows (z) of 32 columns (x), 1 where the fog still lies.
        public void LoadFromOldData(float[] data)
        {
            for (int y = 0; y < Resolution; y++)
                for (int x = 0; x < Resolution; x++)
                    revealed[y * Resolution + x] = (byte)(data[y * 16 / Resolution * 32 + x * 32 / Resolution] < 0.5f ? 1 : 0);
        }

        // Old binary saves: the ship's x and z, then the old grid.
        public void LoadFromSaveVersion(int version, BinaryReader reader, ref float x, ref float z)
        {
            x = reader.ReadSingle();
            z = reader.ReadSingle();
            float[] data = new float[16 * 32];
            for (int i = 0; i < data.Length; i++)
                data[i] = reader.ReadSingle();
            LoadFromOldData(data);
        }

        public void ClearPersistenFog()
        {
            Array.Clear(revealed, 0, revealed.Length);
        }

        public float CalculateOpennedPercentage()
        {
            int count = 0;
            foreach (byte cell in revealed)
                count += cell;
            return 100f * count / revealed.Length;
        }

        public void ExternalUpdate(Vector3 position)
        {
            ExternalUpdateViewDistance(position, viewDistance);
        }

        // Reveals every cell whose centre lies within the distance of the position (on x and z).
        public void ExternalUpdateViewDistance(Vector3 position, float distance)
        {
            Vector3 size = transform.localScale, min = transform.position - size / 2f;
            for (int y = 0; y < Resolution; y++)
                for (int x = 0; x < Resolution; x++)
                {
                    float dx = min.x + (x + 0.5f) * size.x / Resolution - position.x;
                    float dz = min.z + (y + 0.5f) * size.z / Resolution - position.z;
                    if (dx * dx + dz * dz <= distance * distance)
                        revealed[y * Resolution + x] = 1;
                }
        }
    }
}
