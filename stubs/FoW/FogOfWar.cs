// Stand-in for the FoW fog-of-war package: the fog over a square of the world's XZ plane, kept as one
// byte per cell (255: fogged, 0: clear). While enabled, each frame clears the cells that the active
// FogOfWarUnits see; cleared cells stay clear. FogOfWar.current is the fog most recently enabled.
using System;
using UnityEngine;

namespace FoW {
    public class FogOfWar : MonoBehaviour {
        /// <summary>Cells along each side of the fog square.</summary>
        public int mapResolution = 128;
        /// <summary>World size of the fog square's side.</summary>
        public float mapSize = 128f;
        /// <summary>World X and Z of the fog square's centre.</summary>
        public Vector2 mapOffset = Vector2.zero;

        public static FogOfWar current { get; private set; }

        static FogOfWar() {
            UnityStandIn.Engine.Resetting += () => current = null;
        }

        byte[] values;

        /// <summary>A copy of the fog, row by row along Z; setting it replaces the fog (same size).</summary>
        public byte[] fogValues {
            get => (byte[])Grid().Clone();
            set {
                if (value == null || value.Length != Grid().Length)
                    throw new ArgumentException("fog values must have " + Grid().Length + " bytes, one per cell");
                Array.Copy(value, values, values.Length);
            }
        }

        void OnEnable() {
            current = this;
        }

        void OnDestroy() {
            if (current == this) current = null;
        }

        void Update() {
            foreach (FogOfWarUnit unit in FindObjectsOfType<FogOfWarUnit>())
                if (unit.isActiveAndEnabled) Reveal(unit);
        }

        byte[] Grid() {
            int n = Mathf.Max(1, mapResolution);
            if (values == null || values.Length != n * n) {
                values = new byte[n * n];
                for (int i = 0; i < values.Length; i++) values[i] = 255;
            }
            return values;
        }

        void Reveal(FogOfWarUnit unit) {
            byte[] grid = Grid();
            int n = Mathf.Max(1, mapResolution);
            float cell = mapSize / n;
            float minX = mapOffset.x - mapSize / 2, minZ = mapOffset.y - mapSize / 2;
            Vector3 p = unit.transform.position;
            Vector3 forward = unit.transform.forward;
            forward.y = 0;
            int x0 = Mathf.Max(0, Mathf.FloorToInt((p.x - unit.radius - minX) / cell));
            int x1 = Mathf.Min(n - 1, Mathf.FloorToInt((p.x + unit.radius - minX) / cell));
            int z0 = Mathf.Max(0, Mathf.FloorToInt((p.z - unit.radius - minZ) / cell));
            int z1 = Mathf.Min(n - 1, Mathf.FloorToInt((p.z + unit.radius - minZ) / cell));
            for (int z = z0; z <= z1; z++) {
                for (int x = x0; x <= x1; x++) {
                    var to = new Vector3(minX + (x + 0.5f) * cell - p.x, 0, minZ + (z + 0.5f) * cell - p.z);
                    if (to.magnitude > unit.radius) continue;
                    if (unit.angle < 360 && to.magnitude > cell && Vector3.Angle(forward, to) > unit.angle / 2) continue;
                    grid[z * n + x] = 0;
                }
            }
        }
    }
}
