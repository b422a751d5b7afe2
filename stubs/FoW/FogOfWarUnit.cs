// Stand-in for the FoW fog-of-war package's unit: something that clears the fog around it, within
// radius and within a view cone of angle degrees centred on its forward direction.
using UnityEngine;

namespace FoW {
    public class FogOfWarUnit : MonoBehaviour {
        public float radius = 5f;
        /// <summary>Width of the view cone in degrees; 360 sees all around.</summary>
        public float angle = 360f;
    }
}
