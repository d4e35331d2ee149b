using UnityEngine;

namespace Brinonor.OilHunt2
{
	/// <summary>
	/// A piece of a level layer, placed and panned by LevelPanner.
	/// </summary>
	public class LevelBlock : MonoBehaviour
	{
		// Relative to the block's position
		Bounds localBounds;
		bool isMeasured;

		/// <summary>
		/// The box around the renderers under the block. It is measured on the first call or when
		/// recalculate is set, and moves with the block after that, so an inactive block (whose
		/// renderers report no bounds) still tells where it is.
		/// </summary>
		public Bounds GetBounds(bool recalculate)
		{
			if(recalculate || !isMeasured)
			{
				Renderer[] renderers = GetComponentsInChildren<Renderer>();
				Bounds bounds = new Bounds(transform.position, Vector3.zero);

				for(int i = 0; i < renderers.Length; i++)
				{
					if(i == 0)
					{
						bounds = renderers[i].bounds;
					}
					else
					{
						bounds.Encapsulate(renderers[i].bounds);
					}
				}

				bounds.center -= transform.position;
				localBounds = bounds;
				isMeasured = true;
			}

			return new Bounds(transform.position + localBounds.center, localBounds.size);
		}
	}
}
