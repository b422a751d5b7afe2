// Stand-in for the Rewired input package: InputManager, the component whose presence in the scene
// makes Rewired ready (ReInput.isReady). It holds nothing itself.
namespace Rewired {
    public class InputManager : UnityEngine.MonoBehaviour {
    }
}
