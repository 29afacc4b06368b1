using UnityEngine;

public class MJChildLayerControl : MonoBehaviour
{
	
	public int MainLayer;
	
	public bool UseDadLayer = true;
	
	// Use this for initialization
	void Awake ()
	{
		// The object's own layer always wins; the Inspector value is overwritten here.
		MainLayer = gameObject.layer;
		SetDeephLayer(gameObject);
	}
	
	private void SetDeephLayer(GameObject pTarget)
	{
		int size = pTarget.transform.childCount;
		GameObject child;
		for(int i = 0; i < size; i++)
		{
			child = pTarget.transform.GetChild(i).gameObject;
			// Every child is descended into, also one already on the layer.
			if(child.layer != MainLayer)
			{
				child.layer = MainLayer;
			}
			SetDeephLayer(child);
		}
	}
	
}
