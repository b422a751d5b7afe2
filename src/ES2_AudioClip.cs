/*
 * Serializes a Unity AudioClip for ES2 under key 25. Write stores a field count of 5, then the
 * name, sample count, channel count, frequency and all the sample data as one float array. Read
 * loops over the stored count and fills the header fields in order, then creates the clip from
 * them and loads the samples.
 */
using UnityEngine;
using System.ComponentModel;

/*
* ES2 Type for Unity AudioClip.
*/
[EditorBrowsable(EditorBrowsableState.Never)]
public sealed class ES2_AudioClip : ES2Type
{	
	public ES2_AudioClip() : base(typeof(AudioClip)){key = 25;}

	public override void Write(object data, ES2Writer writer)
	{
		AudioClip audioClip = (AudioClip)data;
		writer.writer.Write((byte)5); // Change this number if you already have 5 variables being written

		// One float is needed per sample per channel, so 44100 samples in stereo gives 88200
		// floats.
		float[] clip = new float[audioClip.samples * audioClip.channels];
		audioClip.GetData(clip, 0);

		writer.writer.Write(audioClip.name);
		writer.writer.Write(audioClip.samples);
		writer.writer.Write(audioClip.channels);
		writer.writer.Write(audioClip.frequency);
		writer.Write(clip);
	}

	public override object Read(ES2Reader reader)
	{
		AudioClip audioClip = null;

		string name = string.Empty;
		int samples = 0, channels = 0, frequency = 0;

		int collectionType = reader.reader.ReadByte();
		// Reads must follow Write's order exactly, because case 4 builds the clip from the values
		// read in cases 0 to 3.
		for(int i = 0; i < collectionType; i ++)
		{
			switch(i)
			{
			case 0:
				name = reader.reader.ReadString();
				break;
			case 1:
				samples = reader.reader.ReadInt32();
				break;
			case 2:
				channels = reader.reader.ReadInt32();
				break;
			case 3:
				frequency = reader.reader.ReadInt32();
				break;
			case 4:
				audioClip = AudioClip.Create(name, samples, channels, frequency, false);
				audioClip.SetData(reader.ReadArray<float>(new ES2_float()), 0);
				break;
			default: 
				return audioClip;
			}
		}
		
		return audioClip;
	}
}
