/*
 * Reports a row object's 2D size and bounding corners. They come from its Renderer bounds when it
 * has a Renderer, otherwise from its BoxCollider2D bounds. With neither, it logs an error and
 * returns a zero vector. All three properties use the same lookup order, so a Renderer is
 * preferred over a collider.
 */
using UnityEngine;
using Torvotor.Utils;

namespace Torvotor.NorbeNix
{
	public class UIRow : MonoBehaviour
	{
		public Vector2 rowSize
		{
			get
			{
				// Bounds are 3D; assigning them to a Vector2 drops z, so a size of (2, 1, 0.5)
				// becomes (2, 1).
				Vector2 rowSize = new Vector2(0, 0);
				if (GetComponent<Renderer>() != null)
				{
					rowSize = GetComponent<Renderer>().bounds.size;
				}
				else if (GetComponent<BoxCollider2D>() != null)
				{
					rowSize = GetComponent<BoxCollider2D>().bounds.size;
				}
				else
				{
					Debug.LogError("Your row object should have BoxCollider or SpriteRenderer");
				}
				return rowSize;
			}
		}

		public Vector2 boundsMax
		{
			get
			{
				Vector2 boundsMax = new Vector2(0, 0);
				if (GetComponent<Renderer>() != null)
				{
					boundsMax = GetComponent<Renderer>().bounds.max;
				}
				else if (GetComponent<BoxCollider2D>() != null)
				{
					boundsMax = GetComponent<BoxCollider2D>().bounds.max;
				}
				else
				{
					Debug.LogError("Your row object should have BoxCollider or SpriteRenderer");
				}
				return boundsMax;
			}
		}

		public Vector2 boundsMin
		{
			get
			{
				Vector2 boundsMin = new Vector2(0, 0);
				if (GetComponent<Renderer>() != null)
				{
					boundsMin = GetComponent<Renderer>().bounds.min;
				}
				else if (GetComponent<BoxCollider2D>() != null)
				{
					boundsMin = GetComponent<BoxCollider2D>().bounds.min;
				}
				else
				{
					Debug.LogError("Your row object should have BoxCollider or SpriteRenderer");
				}
				return boundsMin;
			}
		}
	}
}
