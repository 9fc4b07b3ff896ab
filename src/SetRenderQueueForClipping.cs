using UnityEngine;

/// <summary>
/// NGUI panels are meant to be clipped, but there is a bug in Unity that can occur
/// that makes it so that clipped items are only clipped on the desktop version.
/// This script fixes that problem by pushing the render queue on those items to
/// the proper setting.
/// </summary>
[AddComponentMenu("Rendering/SetRenderQueueForClipping")]
public class SetRenderQueueForClipping : MonoBehaviour {
	/// <summary>
	/// One queue per material slot; 3000 is Unity's Transparent queue.
	/// </summary>
	[SerializeField] protected int[] m_queues = new int[] { 3000 };
	
	protected void Start() {
		Material[] materials = renderer.materials;
		
		// Only as many materials as there are queue entries are changed; extra materials keep
		// their queue.
		for ( int i = 0; i < materials.Length && i < m_queues.Length; ++i ) {
			materials[i].renderQueue = m_queues[i];
		}
	}
}
