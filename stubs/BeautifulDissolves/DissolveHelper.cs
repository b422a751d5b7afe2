// Stand-in for the Beautiful Dissolves package's material helpers: the dissolve amount is a float
// property of the material (0: whole, 1: fully dissolved).
using UnityEngine;

namespace BeautifulDissolves {
    public static class DissolveHelper {
        const string DissolveAmountProperty = "_DissolveAmount";

        public static void SetDissolveAmount(this Material material, float amount) => material.SetFloat(DissolveAmountProperty, amount);

        public static float GetDissolveAmount(this Material material) => material.GetFloat(DissolveAmountProperty);
    }
}
