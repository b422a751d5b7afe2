using UnityEngine;

/*
* ES2 Type for Unity RawTexture2D.
*/
public sealed class ES2_RawTexture2D : ES2Type
{	
	public ES2_RawTexture2D() : base (typeof(Texture2D)){key = 17;}

	public override void Write(object data, ES2Writer writer)
	{
		Texture2D texture = (Texture2D)data;
		// Field count for Read's loop; the size, format, length and raw bytes count as a single
		// field there.
		writer.writer.Write((byte)6);
		byte[] bytes = texture.GetRawTextureData();
		// Size, format and mipmaps come first, so Read can shape the texture for the raw bytes.
		writer.writer.Write(texture.width);
		writer.writer.Write(texture.height);
		writer.writer.Write((int)texture.format);
		writer.writer.Write(texture.mipmapCount > 1);
		// Length prefix tells Read how many raw bytes to take.
		writer.writer.Write(bytes.Length);
		writer.writer.Write(bytes);
      writer.writer.Write((int)texture.filterMode);
      writer.writer.Write(texture.anisoLevel);
      writer.writer.Write((int)texture.wrapMode);
      writer.writer.Write(texture.mipMapBias);
	}

	public override object Read(ES2Reader reader)
	{
		// The texture is reshaped to the saved size and format before the raw bytes go in.
		Texture2D texture = new Texture2D(0,0);
		Read(reader, texture);
		return texture;
	}

	public override void Read(ES2Reader reader, object obj)
	{
		Texture2D texture = (Texture2D)obj;
		int collectionType = reader.reader.ReadByte();
		for(int i=0; i<collectionType; i++)
		{
			switch(i)
			{
			case 0:
				texture.Resize(reader.reader.ReadInt32(), reader.reader.ReadInt32(), (TextureFormat)reader.reader.ReadInt32(), reader.reader.ReadBoolean());
				texture.LoadRawTextureData(reader.reader.ReadBytes(reader.reader.ReadInt32()));
            // Apply uploads the loaded bytes before the sampling settings are set.
            texture.Apply();
				break;
			case 1:
            texture.filterMode = (FilterMode)reader.reader.ReadInt32(); 
				break;
			case 2:
            texture.anisoLevel = reader.reader.ReadInt32();    
				break;
         case 3:
            texture.wrapMode = (TextureWrapMode)reader.reader.ReadInt32();     
            break;
         case 4:
            texture.mipMapBias = reader.reader.ReadSingle();    
            break;
			// A count beyond the five known fields ends reading here.
			default: 
				return;
			}
		}
		
	}
}
