// Stand-in for the Rewired input package: Rewired.Integration.UnityUI.RewiredStandaloneInputModule,
// the UI input module the game switches on under controller input. It only keeps its enabled state.
namespace Rewired.Integration.UnityUI {
    public class RewiredStandaloneInputModule : UnityEngine.MonoBehaviour {
    }
}
