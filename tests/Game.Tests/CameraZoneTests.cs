using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    public class CameraZoneTests : SceneTest {
        /// <summary>A camera zone of the room: its view point and one detector trigger, 10 units wide, around a spot.</summary>
        static CameraViewTriggerMultipleCollider Zone(string name, Vector3 spot, Vector3 view) {
            var zone = new GameObject(name).AddComponent<CameraViewTriggerMultipleCollider>();
            zone.camTransform = new GameObject(name + "View").transform;
            zone.camTransform.position = view;
            var detector = new GameObject(name + "Detector", typeof(PlayerDetectorCollider));
            detector.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
            detector.transform.SetParent(zone.transform);
            detector.transform.position = spot;
            return zone;
        }

        [Fact]
        public void EnteringAZoneMovesTheCameraToItsViewUnlessThePlayerOnlyPassesThrough() {
            CameraViewTriggerMultipleCollider hall = null, stairs = null;
            CameraViewCollider door = null;
            LoadRoom<SceneBase>(r => {
                hall = Zone("Hall", Vector3.zero, new Vector3(0f, 10f, -10f));
                stairs = Zone("Stairs", new Vector3(20f, 0f, 0f), new Vector3(20f, 10f, -10f));
                door = new GameObject("DoorView", typeof(BoxCollider)).AddComponent<CameraViewCollider>();
                door.gameCamera = Camera.main.gameObject;
                door.camTransform = new GameObject("DoorViewPoint").transform;
                door.camTransform.position = new Vector3(-5f, 3f, 0f);
            }, "Map_WC");
            Transform camera = Camera.main.transform;
            Engine.RunSeconds(0.5f);

            // The first zone entered places the camera at once.
            Enter(hall.GetComponentInChildren<PlayerDetectorCollider>());
            Assert.Equal(hall.camTransform.position, camera.position);

            // Walking to the stairs, their zone moves the camera there over 1.25 s.
            Player.Instance.SetAgentDestinationPos(new Vector3(20f, 0f, 0f));
            Enter(stairs.GetComponentInChildren<PlayerDetectorCollider>());
            Engine.RunSeconds(0.2f);
            Assert.NotEqual(stairs.camTransform.position, camera.position);
            Engine.RunSeconds(1.2f);
            Assert.Equal(stairs.camTransform.position, camera.position);

            // Passing through the hall's zone on the way to the stairs leaves the camera on the stairs.
            Enter(hall.GetComponentInChildren<PlayerDetectorCollider>());
            Engine.RunSeconds(1.5f);
            Assert.Equal(stairs.camTransform.position, camera.position);

            // A single-trigger zone snaps the camera to its view.
            Enter(door);
            Assert.Equal(door.camTransform.position, camera.position);
            NoExceptions();
        }
    }
}
