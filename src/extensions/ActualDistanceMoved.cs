/*
 * Reports how far the object's position has changed since the last physics step recorded it, as a
 * world-space vector.
 */
using UnityEngine;

namespace extensions
{
	public class ActualDistanceMoved : MonoBehaviour
	{
		Vector3 previousPosition;
		
        public void Start()
		{
			this.previousPosition = transform.position;
		}

		public void FixedUpdate()
		{
			this.previousPosition = gameObject.transform.position;
		}
		
		public Vector3 GetDistanceMoved()
		{
			return gameObject.transform.position - this.previousPosition;
		}
	}
}
