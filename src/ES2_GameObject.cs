using UnityEngine;
using System.Collections.Generic;

/*
* ES2 Type for Unity GameObject.
* If a GameObject does not have an ES2Type supported Component on it then the Component will not be saved
* and the GameObject will not have the Component attached.
*/
public sealed class ES2_GameObject : ES2Type
{	
	public ES2_GameObject () : base (typeof(GameObject)){}

	public override void Write(object data, ES2Writer writer)
	{
		GameObject go = (GameObject)data;
		// Only components with a registered ES2Type are saved; all others are dropped, both here
		// and on load.
		Component[] comps = go.GetComponents(typeof(Component));

		List<UnityEngine.Component> compsES2 = new List<UnityEngine.Component>();
		foreach(Component comp in comps)
		{
			if(ES2TypeManager.GetES2Type(comp.GetType()) != null)
				compsES2.Add(comp);
		}

		// Count goes first so Read knows how many hash-and-component pairs follow.
		writer.Write(compsES2.Count);

		foreach(Component comp in compsES2)
		{
			ES2Type componentES2Type = ES2TypeManager.GetES2Type(comp.GetType());
			// Hash precedes each component so Read can look up the type before reading its data.
			writer.Write(componentES2Type.hash);
			
			// Pass writer to Component writer.Write() method recursion of the Components fields
			writer.Write(comp);
		}
	}

	// A special Read method. 
	// Strictly for when a GameObject Reads itself into a GameObject created. 
	public override void Read(ES2Reader reader, object c)
	{
		GameObject go = (GameObject)c;
		
		// Read the number of Components
		int componentCount = reader.Read<int>();
		for(int i=0; i<componentCount; i++)
		{
			// Read the type of the Component as we first need to check the Component to load into
			ES2Type componentType = ES2TypeManager.GetES2Type(reader.Read<int>());

			// An existing component of the type is filled in place; a new one is added only when
			// none exists.
			Component tempComp = go.GetComponent(componentType.type);
			if(tempComp == null)
			{
				tempComp = go.AddComponent(componentType.type);
			}
			
			reader.Read<object>(componentType, tempComp);	
		}
	}

	public override object Read(ES2Reader reader)
	{
		// A fresh GameObject is created, so loading this way never fills an existing scene object.
		GameObject go = new GameObject();
		Read(reader, go);
		return go;
	}
}
