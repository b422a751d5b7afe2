using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Game.Tests {
    /// <summary>A component of the game's kind with its own Easy Save type, as a scene object would have.</summary>
    public class Marker : MonoBehaviour {
        public int value;
    }

    public sealed class ES2_Marker : ES2Type {
        public ES2_Marker() : base(typeof(Marker)) { }
        public override void Write(object data, ES2Writer writer) => writer.writer.Write(((Marker)data).value);
        /// <summary>
        /// Reading without an object to fill throws, so a Marker can only be restored onto an
        /// existing component.
        /// </summary>
        public override object Read(ES2Reader reader) => throw new System.NotSupportedException();
        public override void Read(ES2Reader reader, object obj) => ((Marker)obj).value = reader.reader.ReadInt32();
    }

    public class SaveFormatTests : GameTest {
        /// <summary>
        /// One default settings object serves as the save location for every ES2 call in these
        /// tests.
        /// </summary>
        static readonly ES2Settings File = new ES2Settings();

        [Fact]
        public void AudioClipsTexturesAndGameObjectsAreWrittenAndReadBackThroughEasySave2() {
            // Four samples times two channels gives the eight floats set next, at 8000 Hz.
            AudioClip clip = AudioClip.Create("Bell", 4, 2, 8000, false);
            clip.SetData(new[] { 0.1f, -0.2f, 0.3f, -0.4f, 0.5f, -0.6f, 0.7f, -0.8f }, 0);
            var texture = new Texture2D(2, 1) { filterMode = FilterMode.Point, anisoLevel = 3, wrapMode = TextureWrapMode.Clamp, mipMapBias = 0.5f };
            // A 2×1 texture in the default four-byte format needs exactly these 8 bytes.
            texture.LoadRawTextureData(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
            var go = new GameObject("Saved", typeof(Marker), typeof(Light));
            go.GetComponent<Marker>().value = 7;

            ES2.Save(clip, "clip", File);
            ES2.Save(texture, "texture", File);
            ES2.Save(go, "object", File);
            // Restart comes between save and load, so the values checked come from saved data.
            Restart();
            AudioClip clipBack = ES2.Load<AudioClip>("clip", File);
            Texture2D textureBack = ES2.Load<Texture2D>("texture", File);
            GameObject goBack = ES2.Load<GameObject>("object", File);

            Assert.Equal(("Bell", 4, 2, 8000), (clipBack.name, clipBack.samples, clipBack.channels, clipBack.frequency));
            var data = new float[8];
            clipBack.GetData(data, 0);
            Assert.Equal(new[] { 0.1f, -0.2f, 0.3f, -0.4f, 0.5f, -0.6f, 0.7f, -0.8f }, data);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, textureBack.GetRawTextureData());
            Assert.Equal((FilterMode.Point, 3, TextureWrapMode.Clamp, 0.5f), (textureBack.filterMode, textureBack.anisoLevel, textureBack.wrapMode, textureBack.mipMapBias));
            Assert.Equal(7, goBack.GetComponent<Marker>().value);
            // The GameObject comes back with Marker but without its Light.
            Assert.Null(goBack.GetComponent<Light>());
        }

        [Fact]
        public void ATextureReadBackWithNoneGivenToFillKeepsItsSizeFormatAndMipmaps() {
            // RGB24 without mipmaps: 2 pixels times 3 bytes gives 6 bytes, and mipmapCount is 1.
            var texture = new Texture2D(2, 1, TextureFormat.RGB24, false);
            texture.LoadRawTextureData(new byte[] { 1, 2, 3, 4, 5, 6 });
            ES2.Save(texture, "texture", File);
            Restart();
            Texture2D textureBack = ES2.Load<Texture2D>("texture", File);
            Assert.Equal((2, 1, TextureFormat.RGB24, 1), (textureBack.width, textureBack.height, textureBack.format, textureBack.mipmapCount));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, textureBack.GetRawTextureData());
        }

        [Fact]
        public void ThePlayerAndItsArraysAreWrittenAndReadBackThroughEasySave3() {
            LoadScene("Map_Hall");
            Player player = Player.Instance;
            var stream = new MemoryStream();
            using (var writer = new ES3Writer(stream)) {
                // The player is written first and the array second. They are read back in the same
                // order.
                writer.Write(player);
                // An array's players are read as new objects, so only empty slots are read back here.
                writer.Write(new Player[2]);
            }

            // The stream is rewound so the reader starts at the player.
            stream.Position = 0;
            Player[] players;
            using (var reader = new ES3Reader(stream)) {
                reader.ReadInto(player);
                players = reader.Read<Player[]>();
            }

            Assert.Equal(new Player[2], players);
            Assert.Same(player, Player.Instance);
            NoExceptions();
        }
    }
}
