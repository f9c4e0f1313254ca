using UnityEngine;

namespace extensions
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// Destroys the object and all its parents.
		/// </summary>
		/// <param name='gameObject'>
		/// Game object.
		/// </param>
		public static void DestroySelfAndAllParents(this GameObject gameObject)
		{
			// Walks upward and destroys the given object and every ancestor up to the root. Unity
			// destroys at the end of the frame, so reading the parent after calling Destroy still
			// works.
			GameObject childGo = null;
			Transform parentTransform = gameObject.transform;
			
			do
			{
				childGo = parentTransform.gameObject;
				parentTransform = childGo.transform.parent;
				
				GameObject.Destroy(childGo);
				
			} while (parentTransform != null);
		}
	}
}
